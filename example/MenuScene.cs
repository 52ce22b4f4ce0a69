/*
 * Assembles the main menu from code: a camera, a ShopDatabase holding GameData's characters, and
 * one canvas carrying MainMenuScene. It then fills the home, upgrade, shop, map and credits panels
 * in that order. Each Build method wires the game components to their child objects and also
 * records them in public fields, so any button can be reached through Current. Only after all five
 * panels exist does Build register them on MainMenuScene, since those fields are null until then.
 * One skeleton array from GameData is shared by the upgrade demo, the shop cards and the map
 * buttons.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The "Contra_MainMenu" scene as its scene file holds it: MainMenuScene with the home, upgrade,
/// shop, map and credits panels, the store and character data. The fields give the host the
/// objects it taps.
/// </summary>
public class MenuScene
{
    /// <summary>
    /// Set before any panel is built, so it refers to the menu being assembled.
    /// </summary>
    public static MenuScene Current { get; private set; }

    public MainMenuScene scene;
    public MainMenuController home;
    public SplashController splash;
    public Toggle soundToggle;
    public GameObject darkPanel;
    public IconUpgradeController icon;
    public PanelUpgradeController upgrade;
    public PanelCharacterController characters;
    public ButtonCharacterUpgrade[] characterButtons;
    public PanelWeaponController weapons;
    public ButtonGunUpgrade[] gunButtons;
    public PanelInfoUpgrade info;
    public PanelDemoController demo;
    public MenuShopController shop;
    public InappController store;
    public Toggle[] tabs;
    public CharacterShopItem[] characterCards;
    public CoinShopItem[] coinItems;
    public RemoveAdsItem removeAds;
    public FreeCoinItem freeCoin;
    public CoinBar coinBar;
    public PanelCharacterItem characterItem;
    public PanelCharacterDetail characterDetail;
    public PanelReward reward;
    public SelectMapController map;
    public DemoMapPanel stage;
    public MapLevelButton[] levelButtons;
    public InputField cheatInput;
    public PanelCreditController credits;

    public static MenuScene Build()
    {
        var menu = new MenuScene();
        Current = menu;
        SkeletonDataAsset[] skeletons = GameData.Skeletons();

        Go<Camera>("Main Camera").gameObject.tag = "MainCamera";
        // A separate Characters call, so the shop database holds its own four character entries,
        // each with a health item and four guns.
        Go<ShopDatabase>("ShopDatabase").characterDatabase = GameData.Characters();

        Transform canvas = Ui<Canvas>("Canvas").transform;
        menu.scene = canvas.gameObject.AddComponent<MainMenuScene>();
        menu.scene.musicBackground = Clip("menuMusic", 60f);

        menu.BuildHome(canvas);
        menu.BuildUpgrade(canvas, skeletons);
        menu.BuildShop(canvas, skeletons);
        menu.BuildMap(canvas, skeletons);
        menu.BuildCredits(canvas);
        menu.darkPanel = Ui("DarkPanel", canvas);

        // Each Set returns something that takes the next Set, so all six registrations chain. They
        // run last because each one reads a field that the Build methods fill.
        menu.scene.Set("HomePanel", menu.home).Set("UpgradePanel", menu.upgrade).Set("ShopPanel", menu.shop)
            .Set("SelectMapPanel", menu.map).Set("CreditsPanel", menu.credits).Set("darkPanel", menu.darkPanel);
        return menu;
    }

    void BuildHome(Transform canvas)
    {
        GameObject panel = Ui("HomePanel", canvas);
        panel.AddComponent<Animator>();
        home = panel.AddComponent<MainMenuController>();
        soundToggle = Ui<Toggle>("SoundToggle", panel.transform);
        soundToggle.onValueChanged.AddListener(home.OnToggleSound);
        home.Set("toggleSound", soundToggle).Set("timeOutAnimation", 3f);
        home.soundOpen = Clip("open");
        home.soundClose = Clip("close");

        splash = panel.AddComponent<SplashController>();
        splash.imageTitle = Picture("Title", panel.transform);
        // Local helper for the splash buttons: each gets a Button and an Animator that starts
        // disabled.
        GameObject Button(string name)
        {
            GameObject button = Ui(name, panel.transform);
            button.AddComponent<Button>();
            button.AddComponent<Animator>().enabled = false;
            return button;
        }
        splash.buttonPlay = Button("ButtonPlay");
        Ui("PlayIcon", splash.buttonPlay.transform);
        splash.buttonLeaderboard = Button("ButtonLeaderboard");
        splash.buttonAchievement = Button("ButtonAchievement");
        splash.buttonShop = Button("ButtonShop");
        // The sound toggle doubles as the splash's sound button and, like the other splash
        // buttons, gets a disabled Animator.
        splash.buttonSound = soundToggle.gameObject;
        soundToggle.gameObject.AddComponent<Animator>().enabled = false;
        splash.buttonRate = Button("ButtonRate");
        splash.buttonCredits = Button("ButtonCredits");

        icon = Ui<IconUpgradeController>("IconUpgrade", panel.transform);
        icon.iconCharacter = Picture("Head", icon.transform);
        icon.Set("characterName", Label("Name", icon.transform));
    }

    void BuildUpgrade(Transform canvas, SkeletonDataAsset[] skeletons)
    {
        GameObject panel = Ui("UpgradePanel", canvas, false);
        panel.AddComponent<Animator>();
        upgrade = panel.AddComponent<PanelUpgradeController>();

        characters = Ui<PanelCharacterController>("Characters", panel.transform);
        weapons = Ui<PanelWeaponController>("Weapons", panel.transform);
        info = Ui<PanelInfoUpgrade>("Info", panel.transform);
        info.gameObject.AddComponent<Animator>();
        demo = Ui<PanelDemoController>("Demo", panel.transform, false);
        upgrade.panelDemo = demo;

        // One upgrade button per character, with characterID 0 to 3, each holding four demo weapon
        // slots. Each toggle reports to its own button's OnClickCharacter.
        characterButtons = new ButtonCharacterUpgrade[GameData.CharacterCount];
        for (int i = 0; i < characterButtons.Length; i++)
        {
            GameObject go = Ui("Character" + i, characters.transform);
            go.AddComponent<Animator>();
            ButtonCharacterUpgrade button = go.AddComponent<ButtonCharacterUpgrade>();
            button.toggleButton = go.AddComponent<Toggle>();
            button.IconButton = Picture("Icon", go.transform);
            button.IconButton.gameObject.AddComponent<Button>();
            button.iconChoose = Picture("Choose", go.transform, false);
            button.headImage = Picture("Head", go.transform);
            button.iconButtonSprite = Blanks("characterButton", 2);
            button.demoWeapons = Enumerable.Range(0, 4).Select(w => Ui("DemoWeapon" + w, go.transform)).ToArray();
            button.characterID = i;
            button.Set("panelCharacterController", characters).Set("grayImages", new[] { button.headImage.gameObject })
                .Set("nameText", Label("Name", go.transform));
            button.toggleButton.onValueChanged.AddListener(button.OnClickCharacter);
            characterButtons[i] = button;
        }
        characters.toggleButton = characterButtons;
        characters.demoController = demo;
        characters.Set("panelWeapon", weapons);

        // Five gun buttons, Gun0 to Gun4, each given the same count of four level sprites.
        gunButtons = new ButtonGunUpgrade[GameData.GunCount];
        for (int i = 0; i < gunButtons.Length; i++)
        {
            GameObject go = Ui("Gun" + i, weapons.transform);
            go.AddComponent<Animator>();
            ButtonGunUpgrade button = go.AddComponent<ButtonGunUpgrade>();
            button.toggleButton = go.AddComponent<Toggle>();
            button.gunIcon = Picture("GunIcon", go.transform);
            button.gunIcon.gameObject.AddComponent<_2dxFX_Outline>().enabled = false;
            button.gunPanel = Picture("GunPanel", go.transform, false);
            button.iconGunChoose = Picture("Choose", go.transform);
            button.gunPanelSprite = Blanks("gunPanel", 2);
            button.Set("IconLevelGun", Picture("Level", go.transform)).Set("spriteLevel", Blanks("level", 4));
            // The loop variable is copied because a for loop shares one variable across
            // iterations. A lambda capturing i directly would see 5 after the loop and pass
            // ShowWeapon an index past the last button.
            int index = i;
            // The listener ignores the toggle's new value, so ShowWeapon runs both when a button
            // turns on and when it turns off.
            button.toggleButton.onValueChanged.AddListener(on => weapons.ShowWeapon(index));
            gunButtons[i] = button;
        }
        weapons.toggleButton = gunButtons;
        weapons.panelInfo = info;
        weapons.panelDemo = demo;

        info.iconGun = Picture("GunIcon", info.transform);
        info.panelDetail = Ui("Detail", info.transform);
        info.panelDemo = demo.gameObject;
        info.soundUpgrade = Clip("upgrade");
        var rows = new Text[4];
        // Four info rows, each a Text named Text under its own Row object in the detail panel, go
        // to the info panel as one array.
        for (int i = 0; i < rows.Length; i++) rows[i] = Label("Text", Ui("Row" + i, info.panelDetail.transform).transform);
        Button upgradeButton = Ui<Button>("UpgradeButton", info.transform);
        info.Set("gunNameText", Label("GunName", info.panelDetail.transform)).Set("upgradeButton", upgradeButton)
            .Set("upgradePriceText", Label("Price", upgradeButton.transform)).Set("iconDemoImage", Picture("DemoIcon", info.transform))
            .Set("infoText", rows).Set("gray", Color.gray);

        // The demo holds the whole skeleton array and references to both the character panel and
        // the weapon panel.
        demo.mainCharacter = Ui<SkeletonGraphic>("Character", demo.transform);
        demo.dataAssets = skeletons;
        demo.characterController = characters;
        demo.weaponController = weapons;
    }

    void BuildShop(Transform canvas, SkeletonDataAsset[] skeletons)
    {
        GameObject panel = Ui("ShopPanel", canvas, false);
        panel.AddComponent<Animator>();
        shop = panel.AddComponent<MenuShopController>();
        store = panel.AddComponent<InappController>();
        // The coin items and the remove-ads item below use the same ID strings as this database:
        // coin0 to coin4 and remove_ads.
        store.itemDatabase = GameData.Store();
        store.Set("restoreButton", Ui("RestoreButton", panel.transform)).Set("removeAdsButton", Ui("RemoveAdsButton", panel.transform));

        // Three views (coins, characters and packs) indexed 0 to 2; tab i and shopScrollview entry
        // i refer to the same index.
        GameObject[] views = { Ui("CoinView", panel.transform), Ui("CharacterView", panel.transform, false), Ui("PackView", panel.transform, false) };
        tabs = new Toggle[views.Length];
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i] = Ui<Toggle>("Tab" + i, panel.transform);
            int index = i;
            // Copied per iteration for the same reason as the gun buttons: capturing i directly
            // would give every tab index 3.
            tabs[i].onValueChanged.AddListener(on => shop.OnToggleValueChange(index));
        }
        // Tab 0 starts on, matching the coin view, which is the one view created without the false
        // argument.
        tabs[0].Set("m_IsOn", true);

        coinBar = Ui<CoinBar>("CoinBar", panel.transform);
        coinBar.Set("coinText", Label("Coins", coinBar.transform));

        coinItems = new CoinShopItem[5];
        for (int i = 0; i < coinItems.Length; i++)
        {
            coinItems[i] = Ui<CoinShopItem>("Coin" + i, views[0].transform);
            coinItems[i].Set("ID", "coin" + i).Set("goldText", Label("Gold", coinItems[i].transform))
                .Set("priceText", Label("Price", coinItems[i].transform));
        }
        freeCoin = Ui<FreeCoinItem>("FreeCoin", views[0].transform);
        // RemoveAds is a Button object that also carries RemoveAdsItem, so removeAds.transform is
        // the button's transform.
        removeAds = Ui<Button>("RemoveAds", views[0].transform).gameObject.AddComponent<RemoveAdsItem>();
        removeAds.Set("ID", "remove_ads").Set("priceText", Label("Price", removeAds.transform));

        GameObject rewardPanel = Ui("RewardPanel", panel.transform, false);
        // This reward panel goes to the character detail as panelReward, and its object is also
        // handed to the shop controller as rewardPanel.
        reward = rewardPanel.AddComponent<PanelReward>();
        reward.character = Ui<SkeletonGraphic>("Character", rewardPanel.transform);
        reward.characterName = Label("Name", rewardPanel.transform);

        characterItem = Ui<PanelCharacterItem>("CharacterItem", panel.transform);
        characterItem.gameObject.AddComponent<Animator>();
        characterItem.shopController = shop;
        characterDetail = Ui<PanelCharacterDetail>("Detail", characterItem.transform);
        characterItem.detail = characterDetail;
        characterDetail.character = Ui<SkeletonGraphic>("Character", characterDetail.transform);
        characterDetail.skillImage = Picture("Skill", characterDetail.transform);
        characterDetail.textCoin = Label("Coin", characterDetail.transform);
        characterDetail.textInApp = Label("InApp", characterDetail.transform);
        characterDetail.textName = Label("Name", characterDetail.transform);
        characterDetail.textSkillName = Label("SkillName", characterDetail.transform);
        characterDetail.textSkillDescription = Label("SkillDescription", characterDetail.transform);
        // The detail links back to characterItem through panelCharacter, just as characterItem
        // links to it through detail.
        characterDetail.panelCharacter = characterItem;
        characterDetail.panelReward = reward;
        characterDetail.buttonCoin = Ui("ButtonCoin", characterDetail.transform);
        characterDetail.buttonBuy = Ui("ButtonBuy", characterDetail.transform);

        // Five cards, Pack0 to Pack4, take PackID pack0 to pack4. Cards 0 to 2 get data for
        // characters 1 to 3, matching the store packs that reward those characters, at 5000 times
        // the character ID; for example, card 2 shows character 3 for 15000. Cards 3 and 4 get
        // null data.
        characterCards = new CharacterShopItem[5];
        for (int i = 0; i < characterCards.Length; i++)
        {
            CharacterShopItem card = Ui<Button>("Pack" + i, views[1].transform).gameObject.AddComponent<CharacterShopItem>();
            CharacterItem data = i < 3 ? GameData.Card(i + 1, skeletons[i + 1], 5000 * (i + 1)) : null;
            card.Set("priceText", Label("Price", card.transform)).Set("PackID", "pack" + i).Set("data", data)
                .Set("panelCharacterItem", characterItem).Set("characterName", Label("Name", card.transform));
            characterCards[i] = card;
        }
        shop.panelCharacterItem = characterItem;
        shop.characterShopItems = characterCards;
        shop.Set("shopScrollview", views).Set("tabToggle", tabs).Set("rewardPanel", rewardPanel);
    }

    void BuildMap(Transform canvas, SkeletonDataAsset[] skeletons)
    {
        GameObject panel = Ui("SelectMapPanel", canvas, false);
        panel.AddComponent<Animator>();
        map = panel.AddComponent<SelectMapController>();

        levelButtons = new MapLevelButton[9];
        // These sprite arrays are created once and shared by all nine level buttons.
        Sprite[] states = Blanks("levelState", 3), checkpointSprites = Blanks("checkpoint", 2);
        for (int i = 0; i < levelButtons.Length; i++)
        {
            // Buttons are named zone-level counting from 1, while the stored zone and level count
            // from 0: i = 4 gives Level2-2 with zone 1 and level 1. Only i = 0 to 2, zone 0, start
            // with IsDisable false.
            GameObject go = Ui("Level" + (i / 3 + 1) + "-" + (i % 3 + 1), panel.transform);
            MapLevelButton button = go.AddComponent<MapLevelButton>();
            button.dataAsset = skeletons;
            button.IsDisable = i >= 3;
            GameObject character = Ui("Character", go.transform, false);
            character.AddComponent<SkeletonGraphic>();
            Image[] checkpoints = Enumerable.Range(0, 6).Select(c => Picture("Checkpoint" + c, go.transform)).ToArray();
            button.Set("zone", i / 3).Set("level", i % 3).Set("stateSprites", states).Set("levelText", Label("Text", go.transform))
                .Set("buttonImage", go.AddComponent<Image>()).Set("button", go.AddComponent<Button>()).Set("characterImage", character)
                .Set("checkpoints", checkpoints).Set("checkpointSprite", checkpointSprites);
            levelButtons[i] = button;
        }

        stage = Ui<DemoMapPanel>("DemoMapPanel", panel.transform, false);
        Transform s = stage.transform;
        stage.firstPanel = Ui("FirstPanel", s);
        stage.SecondPanel = Ui("SecondPanel", s, false);
        // The stage database holds nine sprites, one per level button. The checkpoint prices are
        // 40 entries cycling in six steps of 25: index 0 gives 50, index 5 gives 175, and index 6
        // starts again at 50.
        stage.Set("demoImage", Picture("Demo", s)).Set("database", Blanks("stage", 9)).Set("msgLevelText", Label("Level", s))
            .Set("msgText", Label("Message", s)).Set("yesLabel", Label("Yes", s)).Set("noLabel", Label("No", s))
            .Set("iconPlay", Ui("IconPlay", s)).Set("panelCoin", Ui("PanelCoin", s, false))
            .Set("priceperCheckpoint", Enumerable.Range(0, 40).Select(i => 50 + 25 * (i % 6)).ToArray())
            .Set("yesButton", Ui<Button>("YesButton", s)).Set("noButton", Ui<Button>("NoButton", s));

        // The cheat panel and its input field go to the map controller together with the stage
        // panel and all nine level buttons.
        GameObject cheat = Ui("CheatPanel", panel.transform, false);
        cheatInput = Ui<InputField>("Input", cheat.transform);
        map.Set("demoMapPanel", stage).Set("inputLevel", cheatInput).Set("mapLevelButtons", levelButtons).Set("cheatPanel", cheat);
    }

    void BuildCredits(Transform canvas)
    {
        GameObject panel = Ui("CreditsPanel", canvas, false);
        panel.AddComponent<Animator>();
        credits = panel.AddComponent<PanelCreditController>();
        credits.character1 = Ui<SkeletonGraphic>("Character1", panel.transform);
        credits.character2 = Ui<SkeletonGraphic>("Character2", panel.transform);
        credits.scrollRect = (RectTransform)Ui("Content", panel.transform).transform;
        // The content rect is sized 800 by 1200, and the controller gets a speedMove of 100.
        credits.scrollRect.sizeDelta = new Vector2(800, 1200);
        credits.speedMove = 100f;
    }

    /// <summary>The menu panel that is showing.</summary>
    public string Showing()
    {
        var panels = new (string name, Component panel)[]
            { ("home", home), ("upgrade", upgrade), ("shop", shop), ("map", map), ("credits", credits) };
        // activeSelf reads each panel object's own flag, not its parents', and the names of active
        // panels are joined with a comma and a space. With home and shop active the result is
        // "home, shop"; with none active it is an empty string.
        return string.Join(", ", panels.Where(p => p.panel.gameObject.activeSelf).Select(p => p.name));
    }
}
