/*
 * Tests the upgrade panel, shop tabs, coin and in-app purchases and rewarded ads of the main menu.
 * Menu sets the gold balance and upgrade flag before loading; with the flag it runs a frame and
 * calls ShowInfo and upgrade OnAppear directly so the info rows and price are filled. OpenShop
 * walks through home's shop button and its animation end, optionally switching to the character
 * tab. In these tests a store purchase takes effect only for ids marked with
 * UnityPurchasing.MarkPaid, and an ad ends with the result set by Advertisement.MakeReady.
 */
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
    /// <summary>
    /// Joined to short store ids such as "coin1" to form the full ids passed to MarkPaid.
    /// </summary>
    const string Product = "com.rocket.supercommander.";

    static MenuScene Menu(int gold, bool upgrade = false)
    {
        LWDataManager.SetGolds(gold);
        Context.isShowUpgrade = upgrade;
        Load("Contra_MainMenu");
        MenuScene menu = MenuScene.Current;
        // Without the flag no frame is run, and the caller moves on from the freshly loaded scene.
        if (!upgrade) return menu;
        Host.Frame();
        menu.info.ShowInfo();
        menu.upgrade.OnAppear();
        return menu;
    }

    static void OpenShop(MenuScene menu, bool characterTab = false)
    {
        menu.home.OnClickShop();
        Host.Frame();
        menu.home.OnDisappear();
        Host.Frame();
        menu.shop.OnAppear();
        if (!characterTab) return;
        // Both toggles are set so only the character tab is on, then a frame lets the shop apply
        // the switch.
        menu.tabs[0].isOn = false;
        menu.tabs[1].isOn = true;
        Host.Frame();
    }

    static string Text(object owner, string field) => ((Text)owner.Get(field)).text;

    static string Price(MenuScene menu) => Text(menu.info, "upgradePriceText");

    /// <summary>
    /// Rows of the upgrade list; white marks levels reached and gray marks levels still ahead.
    /// </summary>
    static Text Row(MenuScene menu, int i) => ((Text[])menu.info.Get("infoText"))[i];

    [Fact]
    public void UpgradeOpensOnTheCurrentCharacterAndUpgradesAGunWithCoins()
    {
        // Character 1 is owned and current, so upgrade opens on it; 0 and 1 are selectable,
        // unowned 2 is not and carries a grayscale effect.
        LWDataManager.SetOwnedCharacter(1, true);
        LWDataManager.currentCharacter = 1;
        MenuScene menu = Menu(150, true);
        Assert.Equal("Character 1", Text(menu.icon, "characterName"));
        ButtonCharacterUpgrade[] characters = menu.characterButtons;
        Assert.True(characters[1].IsOn && characters[1].IsIntractable && characters[0].IsIntractable);
        Assert.False(characters[2].IsIntractable);
        Assert.Equal("Character 2", Text(characters[2], "nameText"));
        Assert.Equal("head2", characters[2].headImage.sprite.name);
        // Switching character 2 off and on must leave exactly one grayscale component, so enabling
        // again adds none.
        characters[2].gameObject.SetActive(false);
        characters[2].gameObject.SetActive(true);
        Assert.Single(characters[2].headImage.GetComponentsInChildren<_2dxFX_GrayScale>());
        Assert.Null(characters[1].headImage.GetComponent<_2dxFX_GrayScale>());
        Assert.True(menu.gunButtons[1].IsOn);
        Assert.Equal("Gun 0", Text(menu.info, "gunNameText"));
        Assert.Equal("Damage up", Row(menu, 0).text);
        Assert.Equal("100", Price(menu));

        // Upgrading gun "0" from level 0 costs 100 (150 to 50), sends one coin message, raises the
        // next price to 200 and whitens row 0 only.
        int coinMessages = 0;
        MessageBroker.Default.Receive<ShopMessages.CoinMessage>().Subscribe(_ => coinMessages++);
        menu.info.OnclickUpgrade();
        Host.Frame();
        Assert.Equal(1, coinMessages);
        Assert.Equal(50, LWDataManager.GetGolds());
        Assert.Equal(1, LWDataManager.WeaponLevel(1, "0"));
        Assert.Equal("200", Price(menu));
        Assert.Equal("level1", ((Image)menu.gunButtons[1].Get("IconLevelGun")).sprite.name);
        Assert.Equal(Color.white, Row(menu, 0).color);
        Assert.Equal(Color.gray, Row(menu, 1).color);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void UpgradeStopsAtLevelThreeShowingMaxAndAsksForCoinsWhenShort()
    {
        // At level 2 the price is 400, row 1 is white, row 3 gray and row 2's parent hidden.
        LWDataManager.SetWeaponLevel(0, "0", 2);
        MenuScene menu = Menu(1000, true);
        Assert.Equal("400", Price(menu));
        Assert.Equal(Color.white, Row(menu, 1).color);
        Assert.Equal(Color.gray, Row(menu, 3).color);
        Assert.False(Row(menu, 2).transform.parent.gameObject.activeSelf);

        // Reaching level 3 leaves 600 coins and shows MAX with the button off, and a further
        // upgrade changes nothing.
        menu.info.OnclickUpgrade();
        Host.Frame();
        Assert.Equal("MAX", Price(menu));
        Assert.False(((Button)menu.info.Get("upgradeButton")).interactable);
        menu.info.OnclickUpgrade();
        Assert.Equal(600, LWDataManager.GetGolds());
        Assert.Equal(3, LWDataManager.WeaponLevel(0, "0"));

        // Gun button 2 maps to weapon "1", still at level 0; with 50 coins the upgrade is refused
        // with a message.
        menu.gunButtons[2].IsOn = true;
        LWDataManager.SetGolds(50);
        menu.info.OnclickUpgrade();
        Assert.Equal("You have not enough coins!", Context.Confirm.message);
        Assert.Equal(0, LWDataManager.WeaponLevel(0, "1"));
    }

    [Fact]
    public void ChoosingACharacterLoadsItsGunsAndTheDemoShowsTheChosenGun()
    {
        LWDataManager.SetOwnedCharacter(2, true);
        LWDataManager.SetWeaponLevel(2, "1", 2);
        // The handler removes gun 4 of character 2 on each scene load, so its fifth button is
        // hidden.
        SceneManager.sceneLoaded += (scene, mode) => ShopDatabase.Instance.characterDatabase[2].listGun.RemoveAt(4);
        MenuScene menu = Menu(0, true);
        // Choosing owned character 2 makes it current and reloads its guns; buttons are offset by
        // one from weapon ids, so button 2 shows weapon "1" at level2.
        menu.gunButtons[3].IsOn = true;
        menu.characterButtons[2].toggleButton.isOn = true;
        Assert.Equal(2, LWDataManager.currentCharacter);
        Assert.False(menu.gunButtons[4].gameObject.activeSelf);
        Assert.Equal("level2", ((Image)menu.gunButtons[2].Get("IconLevelGun")).sprite.name);
        Assert.Equal(1, menu.weapons.indexWeapon);

        // With button 2 on, the demo uses character 2's skeleton with skin gun1 and shows only
        // demo weapon 1.
        menu.gunButtons[2].IsOn = true;
        menu.info.ShowDemo();
        Assert.Equal("character2_SkeletonData", menu.demo.mainCharacter.skeletonDataAsset.name);
        Assert.Equal("gun1", menu.demo.mainCharacter.Skeleton.skinName);
        Assert.True(menu.characterButtons[2].demoWeapons[1].activeSelf);
        Assert.False(menu.characterButtons[2].demoWeapons[0].activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ShopOpensOnTheAskedTabAndExitClosesADetailFirstThenGoesBack()
    {
        MenuScene menu = Menu(0, true);
        // Confirming the upgrade's character button opens the shop on the character tab.
        menu.upgrade.OnClickCharacter();
        Context.Confirm.OnClickYes();
        menu.upgrade.OnDisappear();
        Host.Frame();
        Assert.Equal("shop", menu.Showing());
        Assert.True(menu.tabs[1].isOn && menu.characterCards[0].transform.parent.gameObject.activeSelf);
        menu.shop.OnAppear();

        menu.characterCards[0].OnClickBuyCharacter();
        // With a character detail open, Exit plays HideCharacter instead of leaving; only after
        // MarkHide does Exit go back to upgrade.
        menu.shop.OnClickExit();
        Assert.Equal("HideCharacter", menu.characterItem.GetComponent<Animator>().playingState);
        menu.characterItem.MarkHide();
        menu.shop.OnClickExit();
        menu.shop.OnDisappear();
        Host.Frame();
        Assert.Equal("upgrade", menu.Showing());

        menu.upgrade.OnAppear();
        // In-app from upgrade opens the coin tab with the character cards hidden.
        menu.upgrade.OnClickInapp();
        menu.upgrade.OnDisappear();
        Host.Frame();
        Assert.True(menu.tabs[0].isOn && menu.coinItems[0].transform.parent.gameObject.activeSelf);
        Assert.False(menu.tabs[1].isOn || menu.characterCards[0].transform.parent.gameObject.activeSelf);

        menu.shop.OnAppear();
        // In game and with no close callback, Exit leaves no menu panel showing.
        Context.isIngame = true;
        menu.shop.onClosePanel = null;
        menu.shop.OnClickExit();
        menu.shop.OnDisappear();
        Host.Frame();
        Assert.Equal("", menu.Showing());
    }

    [Fact]
    public void ACharacterIsBoughtWithCoinsAndShowsUnlockedInTheUpgradeAfterTheReward()
    {
        // Buying character 2 with coins from 10000 leaves 500, marks it and pack1 owned, relabels
        // the cards and shows the reward with skin gun4.
        MenuScene menu = Menu(10000);
        OpenShop(menu, true);
        Text coins = (Text)menu.coinBar.Get("coinText");
        Assert.Equal("10000", coins.text);
        menu.characterCards[1].OnClickBuyCharacter();
        PanelCharacterDetail detail = menu.characterDetail;
        Assert.Equal("Character 2", detail.textName.text);
        Assert.Equal("character2_SkeletonData", detail.character.Skeleton.data.name);
        Assert.Equal("Skill 2", detail.textSkillName.text);
        Assert.Equal("10000", detail.textCoin.text);
        Assert.True(detail.buttonBuy.activeSelf && detail.buttonCoin.activeSelf);

        detail.OnClickBuyCoin();
        Context.Confirm.OnClickYes();
        Assert.Equal(500, LWDataManager.GetGolds());
        Assert.Equal("500", coins.text);
        Assert.True(LWDataManager.IsOwnedCharacter(2) && LWDataManager.IsOwnedPack("pack1"));
        Assert.Equal("owned", Text(menu.characterCards[1], "priceText"));
        Assert.Equal("not available", Text(menu.characterCards[3], "priceText"));
        Assert.True(menu.reward.gameObject.activeSelf);
        Assert.Equal(("Character 2", "gun4"), (menu.reward.characterName.text, menu.reward.character.Skeleton.skinName));
        menu.characterItem.MarkHide();
        // Reopening the owned character's detail hides both buy buttons.
        menu.characterCards[1].OnClickBuyCharacter();
        Assert.False(detail.buttonBuy.activeSelf || detail.buttonCoin.activeSelf);

        // Claiming reloads the menu on upgrade with character 2 selectable and colored. The coin
        // text taken from the old scene keeps "500" after a later CoinMessage.
        menu.reward.ClaimReward();
        Host.Frame();
        menu = MenuScene.Current;
        Assert.Equal("upgrade", menu.Showing());
        Assert.True(menu.characterButtons[2].IsIntractable);
        Assert.Null(menu.characterButtons[2].headImage.GetComponent<_2dxFX_GrayScale>());
        LWDataManager.AddGolds(1);
        MessageBroker.Default.Publish(new ShopMessages.CoinMessage());
        Assert.Equal("500", coins.text);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheStoreSellsItsProductsOnlyWhenPaid()
    {
        MenuScene menu = Menu(0);
        OpenShop(menu);
        // Every listed id is available, and coin item 2 shows 2500 coins at $0.99.
        foreach (string id in "pack0 pack1 pack2 pack3 pack4 remove_ads coin0 coin1 coin2 coin3 coin4".Split(' ')) Assert.True(menu.store.IsAvaiable(id));
        Assert.Equal("2500\nCoins", Text(menu.coinItems[2], "goldText"));
        Assert.Equal("$0.99", Text(menu.coinItems[2], "priceText"));
        Assert.Equal("$0.99", Text(menu.removeAds, "priceText"));

        // Unpaid purchases change neither gold nor the ads flag.
        menu.coinItems[0].OnClickBuyCoin();
        menu.removeAds.OnClickBuy();
        Host.Frame();
        Assert.Equal(0, LWDataManager.GetGolds());
        Assert.False(DataManager.ISRemoveAds());

        // Once paid, coin1 shows 1200 coins, and remove_ads sets the flag, reads owned and
        // disables its button.
        UnityPurchasing.MarkPaid(Product + "coin1");
        menu.coinItems[1].OnClickBuyCoin();
        Host.Frame();
        Assert.Equal("1200", Text(menu.coinBar, "coinText"));
        UnityPurchasing.MarkPaid(Product + "remove_ads");
        menu.removeAds.OnClickBuy();
        Host.Frame();
        Assert.True(DataManager.ISRemoveAds());
        Assert.Equal("owned", Text(menu.removeAds, "priceText"));
        Assert.False(menu.removeAds.GetComponent<Button>().interactable);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void APaidPackGrantsItsCharactersPacksAndGoldOnce()
    {
        // The pack asks for a confirm, and an unpaid Yes grants nothing.
        MenuScene menu = Menu(0);
        OpenShop(menu, true);
        CharacterShopItem bundle = menu.characterCards[3];
        bundle.OnClickBuyCharacter();
        Assert.Equal("Are you sure to buy this pack?", Context.Confirm.message);
        Context.Confirm.OnClickYes();
        Host.Frame();
        Assert.Equal(0, LWDataManager.GetGolds());
        Assert.False(LWDataManager.IsOwnedPack("pack3"));

        // Paid pack3 grants 3000 gold, character 3 and pack0, and disables the bundle card; card 0
        // also reads owned.
        UnityPurchasing.MarkPaid(Product + "pack3");
        bundle.OnClickBuyCharacter();
        Context.Confirm.OnClickYes();
        Host.Frame();
        Assert.Equal(3000, LWDataManager.GetGolds());
        Assert.True(LWDataManager.IsOwnedCharacter(3) && LWDataManager.IsOwnedPack("pack0"));
        Assert.Equal("owned", Text(bundle, "priceText"));
        Assert.False(bundle.GetComponent<Button>().interactable);
        Assert.Equal("owned", Text(menu.characterCards[0], "priceText"));

        // A second paid pack3 purchase adds no gold.
        UnityPurchasing.MarkPaid(Product + "pack3");
        menu.store.BuyProduct("pack3");
        Host.Frame();
        Assert.Equal(3000, LWDataManager.GetGolds());
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AFinishedAdGivesFiftyCoins()
    {
        MenuScene menu = Menu(0);
        OpenShop(menu);
        // A finished ad adds 50 coins, says so, and updates the coin bar.
        Advertisement.MakeReady(ShowResult.Finished);
        menu.freeCoin.OnClickFreeCoin();
        Assert.Equal(50, LWDataManager.GetGolds());
        Assert.Equal("You get 50 coins rewards!", Context.Confirm.message);
        Assert.Equal("50", Text(menu.coinBar, "coinText"));
    }

    [Fact]
    public void FreeCoinsWaitFiveMinutesAndNeedAReadyAdWatchedToTheEnd()
    {
        MenuScene menu = Menu(0);
        OpenShop(menu);
        // With no ad ready a message is shown; a skipped ad grants nothing and shows no message.
        menu.freeCoin.OnClickFreeCoin();
        Assert.Equal("No ads available at the moment!", Context.Confirm.message);
        Context.Confirm.OnClickYes();

        Advertisement.MakeReady(ShowResult.Skipped);
        menu.freeCoin.OnClickFreeCoin();
        Assert.False(Context.Confirm.isShowing);
        // The next tap, within five minutes of the last watch, is refused with a wait message.
        menu.freeCoin.OnClickFreeCoin();
        Assert.Equal("You can watch ads next 5 minutes!", Context.Confirm.message);
        Context.Confirm.OnClickYes();

        // Backdating the last watch by 301 s, just past five minutes, lets another ad show; it
        // fails, so gold stays 0 after two ads shown.
        PlayerPrefs.SetString("LAST_WATCH_ADS", DateTime.Now.AddSeconds(-301).ToBinary().ToString());
        Advertisement.MakeReady(ShowResult.Failed);
        menu.freeCoin.OnClickFreeCoin();
        Assert.Equal(2, Advertisement.shown);
        Assert.Equal(0, LWDataManager.GetGolds());
        Assert.False(Context.Confirm.isShowing);
    }
}
