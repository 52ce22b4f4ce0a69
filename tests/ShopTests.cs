using System;
using UniRx;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    const string Product = "com.rocket.supercommander.";

    static MenuScene Menu(int gold, bool upgrade = false)
    {
        LWDataManager.SetGolds(gold);
        Context.isShowUpgrade = upgrade;
        Load("Contra_MainMenu");
        MenuScene m = MenuScene.Current;
        if (!upgrade) return m;
        Host.Frame();
        m.info.ShowInfo();
        m.upgrade.OnAppear();
        return m;
    }

    static void OpenShop(MenuScene m, bool characterTab = false)
    {
        m.home.OnClickShop();
        Host.Frame();
        m.home.OnDisappear();
        Host.Frame();
        m.shop.OnAppear();
        if (!characterTab) return;
        m.tabs[0].isOn = false;
        m.tabs[1].isOn = true;
        Host.Frame();
    }

    static string Text(object owner, string field) => ((Text)owner.Get(field)).text;

    static string Price(MenuScene m) => Text(m.info, "upgradePriceText");

    static Text Row(MenuScene m, int i) => ((Text[])m.info.Get("infoText"))[i];

    [Fact]
    public void UpgradeOpensOnTheCurrentCharacterAndUpgradesAGunWithCoins()
    {
        LWDataManager.SetOwnedCharacter(1, true);
        LWDataManager.currentCharacter = 1;
        MenuScene m = Menu(150, true);
        Assert.Equal("Character 1", Text(m.icon, "characterName"));
        ButtonCharacterUpgrade[] c = m.characterButtons;
        Assert.True(c[1].IsOn && c[1].IsIntractable && c[0].IsIntractable);
        Assert.False(c[2].IsIntractable);
        Assert.Equal("Character 2", Text(c[2], "nameText"));
        Assert.Equal("head2", c[2].headImage.sprite.name);
        Assert.NotNull(c[2].headImage.GetComponent<_2dxFX_GrayScale>());
        Assert.Null(c[1].headImage.GetComponent<_2dxFX_GrayScale>());
        Assert.True(m.gunButtons[1].IsOn);
        Assert.Equal("Gun 0", Text(m.info, "gunNameText"));
        Assert.Equal("Damage up", Row(m, 0).text);
        Assert.Equal("100", Price(m));

        int coinMessages = 0;
        MessageBroker.Default.Receive<ShopMessages.CoinMessage>().Subscribe(_ => coinMessages++);
        m.info.OnclickUpgrade();
        Host.Frame();
        Assert.Equal(1, coinMessages);
        Assert.Equal(50, LWDataManager.GetGolds());
        Assert.Equal(1, LWDataManager.WeaponLevel(1, "0"));
        Assert.Equal("200", Price(m));
        Assert.Equal("level1", ((Image)m.gunButtons[1].Get("IconLevelGun")).sprite.name);
        Assert.Equal(Color.white, Row(m, 0).color);
        Assert.Equal(Color.gray, Row(m, 1).color);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void UpgradeStopsAtLevelThreeShowingMaxAndAsksForCoinsWhenShort()
    {
        LWDataManager.SetWeaponLevel(0, "0", 2);
        MenuScene m = Menu(1000, true);
        Assert.Equal("400", Price(m));
        Assert.Equal(Color.white, Row(m, 1).color);
        Assert.Equal(Color.gray, Row(m, 3).color);
        Assert.False(Row(m, 2).transform.parent.gameObject.activeSelf);

        m.info.OnclickUpgrade();
        Host.Frame();
        Assert.Equal("MAX", Price(m));
        Assert.False(((Button)m.info.Get("upgradeButton")).interactable);
        m.info.OnclickUpgrade();
        Assert.Equal(600, LWDataManager.GetGolds());
        Assert.Equal(3, LWDataManager.WeaponLevel(0, "0"));

        m.gunButtons[2].IsOn = true;
        LWDataManager.SetGolds(50);
        m.info.OnclickUpgrade();
        Assert.Equal("You have not enough coins!", Context.Confirm.message);
        Assert.Equal(0, LWDataManager.WeaponLevel(0, "1"));
    }

    [Fact]
    public void ChoosingACharacterLoadsItsGunsAndTheDemoShowsTheChosenGun()
    {
        LWDataManager.SetOwnedCharacter(2, true);
        LWDataManager.SetWeaponLevel(2, "1", 2);
        SceneManager.sceneLoaded += (scene, mode) => ShopDatabase.Instance.characterDatabase[2].listGun.RemoveAt(4);
        MenuScene m = Menu(0, true);
        m.gunButtons[3].IsOn = true;
        m.characterButtons[2].toggleButton.isOn = true;
        Assert.Equal(2, LWDataManager.currentCharacter);
        Assert.False(m.gunButtons[4].gameObject.activeSelf);
        Assert.Equal("level2", ((Image)m.gunButtons[2].Get("IconLevelGun")).sprite.name);
        Assert.Equal(1, m.weapons.indexWeapon);

        m.gunButtons[2].IsOn = true;
        m.info.ShowDemo();
        Assert.Equal("character2_SkeletonData", m.demo.mainCharacter.skeletonDataAsset.name);
        Assert.Equal("gun1", m.demo.mainCharacter.Skeleton.skinName);
        Assert.True(m.characterButtons[2].demoWeapons[1].activeSelf);
        Assert.False(m.characterButtons[2].demoWeapons[0].activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ShopOpensOnTheAskedTabAndExitClosesADetailFirstThenGoesBack()
    {
        MenuScene m = Menu(0, true);
        m.upgrade.OnClickCharacter();
        Context.Confirm.OnClickYes();
        m.upgrade.OnDisappear();
        Host.Frame();
        Assert.Equal("shop", m.Showing());
        Assert.True(m.tabs[1].isOn && m.characterCards[0].transform.parent.gameObject.activeSelf);
        m.shop.OnAppear();

        m.characterCards[0].OnClickBuyCharacter();
        m.shop.OnClickExit();
        Assert.Equal("HideCharacter", m.characterItem.GetComponent<Animator>().playingState);
        m.characterItem.MarkHide();
        m.shop.OnClickExit();
        m.shop.OnDisappear();
        Host.Frame();
        Assert.Equal("upgrade", m.Showing());

        m.upgrade.OnAppear();
        m.upgrade.OnClickInapp();
        m.upgrade.OnDisappear();
        Host.Frame();
        Assert.True(m.tabs[0].isOn && m.coinItems[0].transform.parent.gameObject.activeSelf);
        Assert.False(m.tabs[1].isOn || m.characterCards[0].transform.parent.gameObject.activeSelf);

        m.shop.OnAppear();
        Context.isIngame = true;
        m.shop.onClosePanel = null;
        m.shop.OnClickExit();
        m.shop.OnDisappear();
        Host.Frame();
        Assert.Equal("", m.Showing());
    }

    [Fact]
    public void ACharacterIsBoughtWithCoinsAndShowsUnlockedInTheUpgradeAfterTheReward()
    {
        MenuScene m = Menu(12000);
        OpenShop(m, true);
        Text coins = (Text)m.coinBar.Get("coinText");
        Assert.Equal("12000", coins.text);
        m.characterCards[1].OnClickBuyCharacter();
        PanelCharacterDetail d = m.characterDetail;
        Assert.Equal("Character 2", d.textName.text);
        Assert.Equal("character2_SkeletonData", d.character.Skeleton.data.name);
        Assert.Equal("Skill 2", d.textSkillName.text);
        Assert.Equal("10000", d.textCoin.text);
        Assert.True(d.buttonBuy.activeSelf && d.buttonCoin.activeSelf);

        d.OnClickBuyCoin();
        Context.Confirm.OnClickYes();
        Assert.Equal(2500, LWDataManager.GetGolds());
        Assert.Equal("2500", coins.text);
        Assert.True(LWDataManager.IsOwnedCharacter(2) && LWDataManager.IsOwnedPack("pack1"));
        Assert.Equal("owned", Text(m.characterCards[1], "priceText"));
        Assert.Equal("not available", Text(m.characterCards[3], "priceText"));
        Assert.True(m.reward.gameObject.activeSelf);
        Assert.Equal("Character 2", m.reward.characterName.text);
        m.characterItem.MarkHide();
        m.characterCards[1].OnClickBuyCharacter();
        Assert.False(d.buttonBuy.activeSelf || d.buttonCoin.activeSelf);

        m.reward.ClaimReward();
        Host.Frame();
        m = MenuScene.Current;
        Assert.Equal("upgrade", m.Showing());
        Assert.True(m.characterButtons[2].IsIntractable);
        Assert.Null(m.characterButtons[2].headImage.GetComponent<_2dxFX_GrayScale>());
        LWDataManager.AddGolds(1);
        MessageBroker.Default.Publish(new ShopMessages.CoinMessage());
        Assert.Equal("2500", coins.text);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheStoreSellsItsProductsOnlyWhenPaid()
    {
        MenuScene m = Menu(0);
        OpenShop(m);
        foreach (string id in "pack0 pack1 pack2 pack3 pack4 remove_ads coin0 coin1 coin2 coin3 coin4".Split(' ')) Assert.True(m.store.IsAvaiable(id));
        Assert.Equal("2500\nCoins", Text(m.coinItems[2], "goldText"));
        Assert.Equal("$0.99", Text(m.coinItems[2], "priceText"));
        Assert.Equal("$0.99", Text(m.removeAds, "priceText"));

        m.coinItems[0].OnClickBuyCoin();
        m.removeAds.OnClickBuy();
        Host.Frame();
        Assert.Equal(0, LWDataManager.GetGolds());
        Assert.False(DataManager.ISRemoveAds());

        UnityPurchasing.MarkPaid(Product + "coin1");
        m.coinItems[1].OnClickBuyCoin();
        Host.Frame();
        Assert.Equal("1200", Text(m.coinBar, "coinText"));
        UnityPurchasing.MarkPaid(Product + "remove_ads");
        m.removeAds.OnClickBuy();
        Host.Frame();
        Assert.True(DataManager.ISRemoveAds());
        Assert.Equal("owned", Text(m.removeAds, "priceText"));
        Assert.False(m.removeAds.GetComponent<Button>().interactable);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void APaidPackGrantsItsCharactersPacksAndGoldOnce()
    {
        MenuScene m = Menu(0);
        OpenShop(m, true);
        CharacterShopItem bundle = m.characterCards[3];
        bundle.OnClickBuyCharacter();
        Assert.Equal("Are you sure to buy this pack?", Context.Confirm.message);
        Context.Confirm.OnClickYes();
        Host.Frame();
        Assert.Equal(0, LWDataManager.GetGolds());
        Assert.False(LWDataManager.IsOwnedPack("pack3"));

        UnityPurchasing.MarkPaid(Product + "pack3");
        bundle.OnClickBuyCharacter();
        Context.Confirm.OnClickYes();
        Host.Frame();
        Assert.Equal(3000, LWDataManager.GetGolds());
        Assert.True(LWDataManager.IsOwnedCharacter(3) && LWDataManager.IsOwnedPack("pack0"));
        Assert.Equal("owned", Text(bundle, "priceText"));
        Assert.False(bundle.GetComponent<Button>().interactable);
        Assert.Equal("owned", Text(m.characterCards[0], "priceText"));

        UnityPurchasing.MarkPaid(Product + "pack3");
        m.store.BuyProduct("pack3");
        Host.Frame();
        Assert.Equal(3000, LWDataManager.GetGolds());
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AFinishedAdGivesFiftyCoins()
    {
        MenuScene m = Menu(0);
        OpenShop(m);
        Advertisement.MakeReady(ShowResult.Finished);
        m.freeCoin.OnClickFreeCoin();
        Assert.Equal(50, LWDataManager.GetGolds());
        Assert.Equal("You get 50 coins rewards!", Context.Confirm.message);
        Assert.Equal("50", Text(m.coinBar, "coinText"));
    }

    [Fact]
    public void FreeCoinsWaitFiveMinutesAndNeedAReadyAdWatchedToTheEnd()
    {
        MenuScene m = Menu(0);
        OpenShop(m);
        m.freeCoin.OnClickFreeCoin();
        Assert.Equal("No ads available at the moment!", Context.Confirm.message);
        Context.Confirm.OnClickYes();

        Advertisement.MakeReady(ShowResult.Skipped);
        m.freeCoin.OnClickFreeCoin();
        Assert.False(Context.Confirm.isShowing);
        m.freeCoin.OnClickFreeCoin();
        Assert.Equal("You can watch ads next 5 minutes!", Context.Confirm.message);
        Context.Confirm.OnClickYes();

        PlayerPrefs.SetString("LAST_WATCH_ADS", DateTime.Now.AddSeconds(-301).ToBinary().ToString());
        Advertisement.MakeReady(ShowResult.Failed);
        m.freeCoin.OnClickFreeCoin();
        Assert.Equal(2, Advertisement.shown);
        Assert.Equal(0, LWDataManager.GetGolds());
        Assert.False(Context.Confirm.isShowing);
    }
}
