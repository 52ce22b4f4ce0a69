/*
 * Assembles a playable level from code and exposes every piece through public fields reached via
 * Current. Build first creates the managers, then the camera, whose boundaries copy the level
 * config. It then builds the ground, one player prefab per character, the checkpoint marker, the
 * GUI and the death screen. Finally it hands the player prefabs and checkpoint areas to
 * CharacterApplying. The tutorial differs only in being endless and having no checkpoint areas or
 * end point. BuildDeathScreen reads fields that BuildGui sets, so the two must run in that order.
 */
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using PathologicalGames;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// A level scene ("Tutorials", "Contra_Map1", ...) as its scene file holds it: the managers, the
/// camera, the object pool, the HUD and its panels, the death screen, the four characters the level
/// can spawn, the ground, and for a map level its checkpoints and end. Tests add what their job
/// needs on top.
/// </summary>
public class LevelScene
{
    /// <summary>
    /// Set at the start of Build, so it refers to the newest level even while that level is still
    /// being assembled.
    /// </summary>
    public static LevelScene Current { get; private set; }

    public string sceneName;
    public LevelManager levelManager;
    public Camera camera;
    public ProCamera2D proCamera;
    public ProCamera2DNumericBoundaries bounds;
    public ProCamera2DShake shake;
    public SpawnPool pool;
    public GameObject ground;
    public GameObject[] characterPrefabs;
    public GameObject checkpointPrefab;
    public CharacterApplying applying;
    /// <summary>
    /// Starts as an empty array rather than null, so a tutorial level, which builds no checkpoint
    /// areas, still hands an empty array to CharacterApplying.
    /// </summary>
    public CheckAreaController[] checkpoints = new CheckAreaController[0];
    public EnterPoint end;
    public GUIManager gui;
    public PanelLifeController life;
    public PanelPauseController pause;
    public PanelConfigController config;
    public ButtonChangeController[] layouts;
    public GetContent content;
    public PanelEquipWeapon equip;
    public ButtonEquipItem[] equipButtons;
    public PanelDieController panelDie;
    public PanelReward reward;
    public DieController die;
    public PlayerAutoFire autoFire;
    public PanelChangeWeapon changeWeapon;
    public HitCountController hitCount;
    public ComboHitText combo;

    /// <summary>
    /// Casts the game manager's current player. A player that is not a CharacterBehavior makes the
    /// cast throw InvalidCastException, while a null player comes back as null.
    /// </summary>
    public CharacterBehavior Player => (CharacterBehavior)GameManager.Instance.Player;

    public static LevelScene Build(string sceneName)
    {
        var level = new LevelScene { sceneName = sceneName };
        Current = level;
        // Only the exact name Tutorials counts as the tutorial. Every other name is treated as a
        // map level and must end in a number (see the end point below).
        bool tutorial = sceneName == "Tutorials";
        SkeletonDataAsset[] skeletons = GameData.Skeletons();

        level.levelManager = Go<LevelManager>("LevelManager");
        // The config is created before the camera so the boundaries below can copy its -10 and 80.
        level.levelManager.levelConfig = new LevelConfig { IsEndless = tutorial, Bound_Left = -10f, Bound_Right = 80f };
        Go<GameManager>("GameManager");
        level.pool = Go<SpawnPool>("PoolObjects");
        level.pool.poolName = "Objects";

        GameObject cam = Go("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        level.camera = cam.AddComponent<Camera>();
        level.proCamera = cam.AddComponent<ProCamera2D>();
        level.bounds = cam.AddComponent<ProCamera2DNumericBoundaries>();
        level.bounds.LeftBoundary = level.levelManager.levelConfig.Bound_Left;
        level.bounds.RightBoundary = level.levelManager.levelConfig.Bound_Right;
        level.shake = cam.AddComponent<ProCamera2DShake>();

        level.ground = Go("Ground");
        level.ground.transform.position = new Vector3(35, -1.5f, 0);
        Box(level.ground, 100, 1);

        // One popup prefab is shared by all four player prefabs as their weapon-change text.
        GameObject popup = Prefab("TextChangeWeapon");
        popup.AddComponent<TextMesh>();
        // Player prefab i gets skeleton i, so the prefab index equals the character ID used in
        // GameData.
        level.characterPrefabs = Enumerable.Range(0, GameData.CharacterCount).Select(i => PlayerPrefab(i, skeletons[i], popup)).ToArray();
        // The marker must exist before any call to Checkpoint, which stores it on each area.
        level.checkpointPrefab = CheckpointMarker();
        level.BuildGui(skeletons);
        // Must follow BuildGui, because it parents its background under gui and hands its camera
        // to panelDie, and both are set there.
        level.BuildDeathScreen();

        level.applying = Go<CharacterApplying>("CharacterApplying");
        // CharacterApplying gets each prefab's CharacterBehavior in prefab order, index 0 to 3.
        level.applying.characters = level.characterPrefabs.Select(p => p.GetComponent<CharacterBehavior>()).ToArray();
        level.applying.boundLeft = Go("BoundLeft");
        if (!tutorial)
        {
            // Two checkpoint areas, numbered 1 and 2, sit at x 15 and 35, before the end point at
            // x 60. All three lie within the camera bounds of -10 to 80.
            level.checkpoints = new[] { level.Checkpoint(1, 15f), level.Checkpoint(2, 35f) };
            level.end = Go<EnterPoint>("EnterPoint");
            level.end.transform.position = new Vector3(60, 0, 0);
            Box(level.end.gameObject, 1, 6).isTrigger = true;
            level.end.sceneName = "Contra_MainMenu";
            level.end.land = Context.land;
            // The level number is the scene name's suffix minus one: Contra_Map1 gives 0 and
            // Contra_Map3 gives 2. A name without a numeric suffix makes int.Parse throw
            // FormatException.
            level.end.level = int.Parse(sceneName.Replace("Contra_Map", string.Empty)) - 1;
        }
        // Assigned outside the branch so both kinds of level set it, the tutorial with the empty
        // array.
        level.applying.checkPoint = level.checkpoints;
        return level;
    }

    /// <summary>
    /// Builds one player prefab whose shooter, weapon storage and skeleton animator are linked to
    /// each other. One weapon child is created per GunCount, five in all, and the first becomes the
    /// shooter's initial weapon. The storage also keeps the shared popup and the animator, whose
    /// starting skin is gun0.
    /// </summary>
    static GameObject PlayerPrefab(int index, SkeletonDataAsset skeleton, GameObject popup)
    {
        GameObject prefab = Prefab("Player" + index);
        prefab.tag = "Player";
        prefab.layer = LayerMask.NameToLayer("Player");
        Box(prefab, 1, 2);
        prefab.AddComponent<CorgiController>();
        SkeletonAnimator animator = prefab.AddComponent<SkeletonAnimator>();
        animator.skeletonDataAsset = skeleton;
        animator.initialSkinName = "gun0";
        CharacterBehavior behavior = prefab.AddComponent<CharacterBehavior>();
        behavior.shieldEffect = Go<ShieldBubbleEffect>("Shield", prefab.transform, false).gameObject;
        CharacterShoot shoot = prefab.AddComponent<CharacterShoot>();
        PlayerBulletStorage storage = prefab.AddComponent<PlayerBulletStorage>();
        storage.weapons = Enumerable.Range(0, GameData.GunCount).Select(w => Go<Weapon>("Weapon" + w, prefab.transform)).ToArray();
        storage.characterShoot = shoot;
        storage.textChangeWeapon = popup;
        storage.skeletonAnimator = animator;
        shoot.InitialWeapon = storage.weapons[0];
        Go<PlayerCheckPoint>("CheckPoint", prefab.transform);
        return prefab;
    }

    /// <summary>
    /// Builds the prefab that checkpoint areas hold. Its animator and outline start disabled, and
    /// it gets one head sprite per character, four in all.
    /// </summary>
    static GameObject CheckpointMarker()
    {
        GameObject prefab = Prefab("CheckPoint");
        Box(prefab, 1, 1);
        prefab.AddComponent<Animator>().enabled = false;
        CheckPointController marker = prefab.AddComponent<CheckPointController>();
        marker.corgiController = prefab.AddComponent<ItemCorgiController>();
        marker.textSave = Go("TextSave", prefab.transform, false);
        marker.textCheckpoint = Go("TextCheckpoint", prefab.transform, false);
        marker.outline = prefab.AddComponent<_2dxFX_Outline>();
        marker.outline.enabled = false;
        marker.head = Go<SpriteRenderer>("Head", prefab.transform).gameObject;
        marker.headSprites = Blanks("head", GameData.CharacterCount);
        return prefab;
    }

    /// <summary>
    /// Creates a trigger area at height 0 and the given x, numbered with index, that holds the
    /// checkpoint marker prefab. It reads checkpointPrefab, so it must run after that field is set.
    /// </summary>
    CheckAreaController Checkpoint(int index, float x)
    {
        CheckAreaController area = Go<CheckAreaController>("CheckArea" + index);
        area.transform.position = new Vector3(x, 0, 0);
        Box(area.gameObject, 1, 6).isTrigger = true;
        area.checkPointPrefab = checkpointPrefab;
        area.CheckpointIndex = index;
        return area;
    }

    /// <summary>
    /// Builds the in-game canvas and records each panel both on GUIManager and in this class's
    /// fields, so tests reach the same objects the manager uses. Besides the HUD, it holds the
    /// pause, config, equip, death and reward panels.
    /// </summary>
    void BuildGui(SkeletonDataAsset[] skeletons)
    {
        Transform canvas = Ui<Canvas>("GUI").transform;
        gui = canvas.gameObject.AddComponent<GUIManager>();
        gui.HUD = Ui("HUD", canvas);
        Transform hud = gui.HUD.transform;
        gui.lifeText = Label("LifeText", hud);
        gui.goldText = Label("GoldText", hud);
        life = gui.panelLife = Ui<PanelLifeController>("PanelLife", hud);
        // Six life icons, Life0 to Life5; gray is the disabled color.
        life.lifeIcons = Enumerable.Range(0, 6).Select(i => Picture("Life" + i, life.transform)).ToArray();
        life.colorDisable = Color.gray;
        gui.panelGameButton = Ui("PanelGameButton", hud);
        gui.buttonJump = (RectTransform)Ui("ButtonJump", gui.panelGameButton.transform).transform;
        gui.buttonFire = (RectTransform)Ui("ButtonFire", gui.panelGameButton.transform).transform;
        gui.panelButtonMove = Ui("PanelButtonMove", hud);
        autoFire = Ui<PlayerAutoFire>("AutoFire", hud);
        autoFire.buttonAuto = Picture("AutoOn", autoFire.transform, false);
        changeWeapon = Ui<PanelChangeWeapon>("PanelChangeWeapon", hud);
        hitCount = Ui<HitCountController>("HitCount", hud);
        hitCount.timeOutHit = 1f;
        combo = hitCount.hitCountObject = Ui<ComboHitText>("Combo", hud, false);
        combo.gameObject.AddComponent<Animator>();
        combo.comboCount = Label("Count", combo.transform);
        combo.timeOut = 1.5f;
        gui.panelFight = Ui("PanelFight", canvas, false);
        gui.panelGo = Ui("PanelGo", canvas, false);
        gui.panelShop = Ui("PanelShop", canvas, false);

        gui.PauseScreen = Ui("PauseScreen", canvas, false);
        gui.PauseScreen.AddComponent<Animator>();
        pause = gui.PauseScreen.AddComponent<PanelPauseController>();

        gui.panelConfigController = Ui("PanelConfig", canvas, false);
        gui.panelConfigController.AddComponent<Animator>();
        config = gui.panelConfigController.AddComponent<PanelConfigController>();
        config.panelController = Ui("PreviewController", config.transform);
        config.panelButtonMove = Ui("PreviewButtonMove", config.panelController.transform);
        config.panelButtonShootAndJump = Ui("PreviewShootAndJump", config.panelController.transform);
        config.buttonLeft = (RectTransform)Ui("Left", config.panelButtonMove.transform).transform;
        config.buttonRight = (RectTransform)Ui("Right", config.panelButtonMove.transform).transform;
        config.buttonJump = (RectTransform)Ui("Jump", config.panelButtonShootAndJump.transform).transform;
        config.buttonFire = (RectTransform)Ui("Fire", config.panelButtonShootAndJump.transform).transform;
        // The content panel gets the very same four RectTransforms as the config preview, so both
        // refer to one set of button objects.
        content = Ui<GetContent>("Content", config.transform);
        content.buttonLeft = config.buttonLeft;
        content.buttonRight = config.buttonRight;
        content.buttonJump = config.buttonJump;
        content.buttonFire = config.buttonFire;
        // Four layout buttons, with indexController 0 to 3, each pointing back to the config panel
        // that holds it.
        layouts = new ButtonChangeController[4];
        for (int i = 0; i < layouts.Length; i++)
        {
            ButtonChangeController layout = layouts[i] = Ui<ButtonChangeController>("Layout" + i, config.transform);
            layout.indexController = i;
            layout.toggleButton = layout.gameObject.AddComponent<Toggle>();
            layout.icon = Picture("Icon", layout.transform).gameObject;
            layout.spriteOn = Blank("layoutOn");
            layout.spriteOff = Blank("layoutOff");
            layout.panelConfig = config;
        }

        // A single not-enough-money panel is shared by the four equip buttons and the death panel.
        GameObject notEnoughMoney = Ui("PanelNotEnoughMoney", canvas, false);
        equip = gui.panelEquip = Ui<PanelEquipWeapon>("PanelEquip", canvas, false);
        equip.gameObject.AddComponent<Animator>();
        equip.items = GameData.Guns();
        // Both special items are built identically (ID 3, named Bullet3, price 250) as two
        // separate instances.
        equip.itemSpecial = new[] { GameData.Item("3", "Bullet3", ItemType.GUN, 250), GameData.Item("3", "Bullet3", ItemType.GUN, 250) };
        equip.priceConfig = new[] { 1f, 1.25f, 1.5f, 1.75f, 2f, 2.5f };
        // Four equip buttons, each with a gun image, a name and a price, linked back to the equip
        // panel and to the shared money panel.
        equipButtons = Enumerable.Range(0, 4).Select(i =>
        {
            ButtonEquipItem button = Ui<ButtonEquipItem>("Equip" + i, equip.transform);
            button.imageGun = Picture("Gun", button.transform);
            button.textName = Label("Name", button.transform);
            button.textPrice = Label("Price", button.transform);
            button.panelNotEnoughMoney = notEnoughMoney;
            button.panelEquip = equip;
            return button;
        }).ToArray();
        equip.buttonEquip = equipButtons;

        panelDie = gui.panelDie = Ui<PanelDieController>("PanelDie", canvas, false);
        panelDie.gameObject.AddComponent<Animator>();
        panelDie.imageDie = Picture("ImageDie", panelDie.transform);
        panelDie.coinText = Label("Coins", panelDie.transform);
        panelDie.buttonAds = Ui<Button>("ButtonAds", panelDie.transform);
        panelDie.textCoinReborn = Label("Price", panelDie.transform);
        panelDie.panelNotEnoughMoney = notEnoughMoney;
        panelDie.buttonPayCoin = Ui<Button>("ButtonPayCoin", panelDie.transform);
        panelDie.buttonClose = Ui<Button>("ButtonClose", panelDie.transform);

        reward = gui.panelReward = Ui<PanelReward>("PanelReward", canvas, false);
        reward.character = Ui<SkeletonGraphic>("Character", reward.transform);
        reward.characterName = Label("Name", reward.transform);
    }

    /// <summary>
    /// Builds the death effect: a grayscale effect and a player camera under DieController, and a
    /// background picture under the GUI canvas. It then gives panelDie the same camera, so both
    /// hold one object.
    /// </summary>
    void BuildDeathScreen()
    {
        die = Go<DieController>("DieController");
        die.grayScale = Go<_2dxFX_GrayScale>("GrayScale", die.transform);
        die.playerCam = Go<Camera>("PlayerCam", die.transform, false);
        die.imageBackground = Picture("Background", gui.transform, false);
        die.speedGrey = 2f;
        panelDie.playerCam = die.playerCam;
    }
}
