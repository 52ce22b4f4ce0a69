/*
 * Exercises pickups, drop tables, the ad crate, the item ship, the in-level shop, weapon switching
 * and the combo counter inside a loaded Contra_Map1 level. Each test calls Level first, which
 * loads the map and caches the player, its collider and its bullet storage that the other helpers
 * and assertions read. Builders create objects inside Host.Build, and spawned effects and drops
 * are found afterwards as active children of the level's pool. Pickup prefabs start with collider
 * and controller disabled, so a later assertion that they are enabled shows the drop code switched
 * them on. Shop depends on Level having run, since it uses the level's GUI and the player's
 * collider.
 */
using System;
using System.IO;
using System.Linq;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

public class ItemTests : GameTest
{
    /// <summary>
    /// Set by Level and reused by every helper below, so those helpers fail if called before Level.
    /// </summary>
    LevelScene level;
    CharacterBehavior player;
    /// <summary>
    /// The player's own collider, passed to trigger handlers to simulate the player touching an
    /// object.
    /// </summary>
    Collider2D touch;
    PlayerBulletStorage storage;
    GUIShopIngame shopUi;
    ShopController shop;

    /// <summary>
    /// The character is chosen before loading so the level spawns that player; the extra frame
    /// after Load lets the scene finish setting up before the player and its components are read.
    /// </summary>
    void Level(int character = 0)
    {
        LWDataManager.currentCharacter = character;
        Load("Contra_Map1");
        Host.Frame();
        level = LevelScene.Current;
        player = level.Player;
        touch = player.GetComponent<Collider2D>();
        storage = player.GetComponent<PlayerBulletStorage>();
    }

    /// <summary>
    /// Host.Build takes an action, so the made object is caught in a local through the closure and
    /// returned once Host.Build has run it.
    /// </summary>
    static T Build<T>(Func<T> make)
    {
        T made = default;
        Host.Build(() => made = make());
        return made;
    }

    /// <summary>
    /// Counts only active children, optionally with an exact name, so pooled objects that were
    /// switched off again are not counted; with no name every active child is returned.
    /// </summary>
    Transform[] Pooled(string name = null) => Enumerable.Range(0, level.pool.transform.childCount).Select(level.pool.transform.GetChild)
        .Where(t => t.gameObject.activeSelf && (name == null || t.name == name)).ToArray();

    /// <summary>
    /// Collider and item controller are disabled here so tests can tell that whatever spawned the
    /// pickup enabled them.
    /// </summary>
    static GameObject Pickup(string name)
    {
        GameObject prefab = Prefab(name);
        Box(prefab, 1, 1).enabled = false;
        prefab.AddComponent<ItemCorgiController>().enabled = false;
        return prefab;
    }

    /// <summary>
    /// Gives the item six blank type sprites and a child renderer to show them; the weapon-pickup
    /// test expects sprite "type4" for index 3 with character 2 chosen.
    /// </summary>
    static GameObject BulletItem(GameObject go, int index)
    {
        ItemBullet bullet = go.AddComponent<ItemBullet>();
        bullet.indexWeapon = index;
        bullet.bulletTypeSprite = Blanks("type", 6);
        bullet.bulletTypeImage = Go<SpriteRenderer>("Type", go.transform).gameObject;
        bullet.Effect = Prefab("BulletFx");
        return go;
    }

    /// <summary>
    /// Starts three units up with its own item controller, so the crate first has to fall and land
    /// before its tap prompt appears.
    /// </summary>
    static AdvertiseItem Crate() => Build(() =>
    {
        AdvertiseItem crate = Go<AdvertiseItem>("Crate");
        crate.transform.position = new Vector3(0, 3, 0);
        crate.gameObject.AddComponent<ItemCorgiController>();
        Box(crate.gameObject, 1, 1);
        crate.gameObject.AddComponent<Animator>();
        crate.tapObj = Go("Tap", crate.transform);
        crate.explosionPrefab = Prefab("Explosion");
        crate.explosionScale = 2;
        // The award list holds six plain pickups plus two weapon items for indexes 0 and 2,
        // matching the names the reward-list test expects.
        crate.awardPrefab = new[] { "Health", "A1", "A2", "A3", "A4", "Slot5" }.Select(Pickup)
            .Append(BulletItem(Pickup("Gun1"), 0)).Append(BulletItem(Pickup("Gun3"), 2)).ToArray();
        return crate;
    });

    /// <summary>
    /// itemConfig holds one weight per entry of itemPrefab, in the same order; the enemy sits at
    /// (2, 0, 0), which the drop-position assertion builds on.
    /// </summary>
    static ItemHealth Enemy(string name, int health, int[] weights, params GameObject[] items) => Build(() =>
    {
        ItemHealth enemy = Go<ItemHealth>(name);
        enemy.transform.position = new Vector3(2, 0, 0);
        enemy.InitialHealth = health;
        enemy.nameObject = name;
        enemy.itemPrefab = items;
        enemy.itemConfig = weights.ToList();
        return enemy;
    });

    /// <summary>
    /// The item is a child with controller and collider disabled, so a detached, enabled item
    /// proves the ship released it.
    /// </summary>
    static ItemShip Ship() => Build(() =>
    {
        ItemShip ship = Go<ItemShip>("Ship");
        ship.transform.position = new Vector3(0, 2, 0);
        ship.speedX = 2;
        ship.maxSpeedY = 1;
        ship.gravity = 4;
        ship.item = Go<ItemCorgiController>("Item", ship.transform);
        ship.item.enabled = Box(ship.item.gameObject, 1, 1).enabled = false;
        ship.explosionPrefab = Prefab("Explosion");
        return ship;
    });

    /// <summary>
    /// Gold is added before building so prices can be checked against it; the shop lists a Life
    /// entry priced 100 ahead of the first three guns, and touching it with the player's collider
    /// opens it.
    /// </summary>
    void Shop(int gold)
    {
        LWDataManager.AddGolds(gold);
        Host.Build(() =>
        {
            shopUi = Ui<GUIShopIngame>("ShopIngame", level.gui.transform, false);
            shopUi.gameObject.AddComponent<Animator>();
            shopUi.panelNotEnoughMoney = Ui("NotEnoughMoney", shopUi.transform, false);
            shopUi.textCoin = Label("Coin", shopUi.transform);
            // Target x positions the four items slide to from their start at x 900.
            shopUi.normalPos = new[] { -300f, -100f, 100f, 300f };
            shopUi.itemShop = new GUIItemIngame[4];
            shopUi.itemDOTween = new DOTweenAnimation[4];
            for (int i = 0; i < 4; i++)
            {
                GUIItemIngame item = shopUi.itemShop[i] = Ui<GUIItemIngame>("Item" + i, shopUi.transform);
                item.transform.localPosition = new Vector3(900, 0, 0);
                shopUi.itemDOTween[i] = item.gameObject.AddComponent<DOTweenAnimation>();
                item.gameObject.AddComponent<Animator>();
                item.itemSprite = Go<_2dxFX_GrayScale>("Sprite", item.transform).gameObject.AddComponent<Image>();
                item.deco = Go<_2dxFX_GrayScale>("Deco", item.transform).gameObject.AddComponent<Image>();
                item.soldOutIcon = Ui("SoldOut", item.transform, false);
                item.buttonBuy = Ui<Button>("Buy", item.transform);
                item.textPrice = Label("Price", item.transform);
                item.textName = Label("Name", item.transform);
            }
            shop = Go<ShopController>("Shop");
            Box(shop.gameObject, 2, 4).isTrigger = true;
            shop.guiShop = shopUi;
            shop.priceFactor = 1.5f;
            // With priceFactor 1.5 the Life entry's 100 becomes the expected text "150".
            shop.items = GameData.Guns().Take(3).Prepend(GameData.Item("-1", "Life", ItemType.LIFE, 100)).ToArray();
        });
        shop.OnTriggerEnter2D(touch);
    }

    /// <summary>
    /// One flag per shop slot, in slot order, for comparing UI state across all four items at once.
    /// </summary>
    bool[] Items(Func<GUIItemIngame, bool> state) => shopUi.itemShop.Select(state).ToArray();

    [Fact]
    public void LifePickupAddsALifeOnlyBelowTheMaximumAndIsUsedUpEitherWay()
    {
        Level();
        // Health 2 leaves room for exactly one life, so the first pickup raises it to 3 and the
        // second finds it at the maximum.
        player.Health = 2;
        level.life.UpdateLife(player, 2);
        for (int i = 0; i < 2; i++)
        {
            ItemLife life = Go<ItemLife>("Life");
            life.Effect = Prefab("LifeFx");
            // A touch from the ground collider must be ignored; only the player's collider may
            // trigger the pickup.
            life.OnTriggerEnter2D(level.ground.GetComponent<Collider2D>());
            life.OnTriggerEnter2D(touch);
            // Expected to stay 3 on the second pass too, while the effect count still grows by one
            // and the pickup still disappears.
            Assert.Equal(3, player.Health);
            Assert.Equal(Color.white, level.life.lifeIcons[2].color);
            Assert.Equal(i + 1, Pooled("LifeFx").Length);
            Assert.False(life.gameObject.activeSelf);
        }
    }

    [Fact]
    public void ShieldPickupShowsThePlayersBubbleForItsTime()
    {
        Level();
        ItemShield shield = Go<ItemShield>("Shield");
        shield.Effect = Prefab("ShieldFx");
        shield.timeShield = 0.5f;
        shield.OnTriggerEnter2D(touch);
        Assert.True(player.shieldEffect.activeSelf);
        Assert.Single(Pooled("ShieldFx"));
        Assert.False(shield.gameObject.activeSelf);
        // With timeShield 0.5, the bubble is still up at 0.4 seconds and gone by 0.6.
        Host.Run(0.4f);
        Assert.True(player.shieldEffect.activeSelf);
        Host.Run(0.2f);
        Assert.False(player.shieldEffect.activeSelf);
    }

    [Fact]
    public void BulletPickupShowsTheCharactersSpriteAndChangesToTheNextWeapon()
    {
        Level(2);
        ItemBullet bullet = Build(() => BulletItem(Go("Bullet"), 3)).GetComponent<ItemBullet>();
        // The sprite is chosen when the item is built, before any pickup happens.
        Assert.Equal("type4", bullet.bulletTypeImage.GetComponent<SpriteRenderer>().sprite.name);
        bullet.OnTriggerEnter2D(touch);
        Assert.Equal("gun4", storage.skeletonAnimator.skeleton.skinName);
        Assert.Single(Pooled("BulletFx"));
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void HiddenBigCoinPaysOncePerSaveBurstingItsCoinsShortlyAfterThenHiding()
    {
        Func<HiddenBigCoinSpawn> hidden = () => Build(() =>
        {
            HiddenBigCoinSpawn spot = Go<HiddenBigCoinSpawn>("Hidden");
            Box(spot.gameObject, 1, 1).isTrigger = true;
            BigCoinSpawn burst = spot.gameObject.AddComponent<BigCoinSpawn>();
            burst.enabled = false;
            burst.coinPrefab = new[] { Pickup("Coin") };
            burst.minCoin = 3;
            burst.maxCoin = 4;
            burst.rangeSpeedX = 2;
            spot.textScretItem = Prefab("SecretText");
            return spot;
        });
        Level();
        // A fresh spot is built on each load; the extra frame lets it run its start-up before the
        // player touches it.
        HiddenBigCoinSpawn spot = hidden();
        Host.Frame();
        spot.OnTriggerEnter2D(touch);
        // The collider turns off at once so a second touch cannot pay again.
        Assert.False(spot.GetComponent<Collider2D>().enabled);
        Assert.Single(Pooled("SecretText"));
        Host.Frame();
        // One frame is not enough: the coins burst only after the short delay covered by the 0.05
        // second run.
        Assert.Empty(Pooled("Coin"));
        Host.Run(0.05f);
        Assert.Equal(3, Pooled("Coin").Length);
        // Each coin is expected to be live and launched upwards faster than 7, with sideways speed
        // within rangeSpeedX of 2.
        Assert.All(Pooled("Coin").Select(c => c.GetComponent<ItemCorgiController>()), c =>
            Assert.True(c.enabled && c.GetComponent<Collider2D>().enabled && c.Speed.y > 7 && Mathf.Abs(c.Speed.x) <= 2));
        Assert.False(spot.gameObject.activeSelf);
        // Reloading keeps saved progress, and the rebuilt spot is expected to hide itself because
        // it already paid once.
        Level();
        spot = hidden();
        Host.Frame();
        Assert.False(spot.gameObject.activeSelf);
    }

    [Fact]
    public void AdCrateShowsItsPromptOnceLandedAndAFinishedAdDropsAPickup()
    {
        Level();
        AdvertiseItem crate = Crate();
        Host.Frame();
        // Neither prompt nor animator may run while the crate is still falling from y 3.
        Assert.False(crate.tapObj.activeSelf || crate.GetComponent<Animator>().enabled);
        Host.Run(1f);
        Assert.True(crate.tapObj.activeSelf && crate.GetComponent<Animator>().enabled);
        // Marks an ad as ready and finishing, so the tap shows it and then drops a reward.
        Advertisement.MakeReady(ShowResult.Finished);
        crate.OnMouseUpAsButton();
        Assert.False(crate.gameObject.activeSelf);
        Assert.True(Context.isShowUnityAds);
        Transform explosion = Pooled("Explosion").Single();
        Assert.Equal(crate.transform.position, explosion.position);
        Assert.Equal(2f, explosion.localScale.x);
        // Every active pool child other than the explosion must be the single reward, launched
        // upwards at speed 10.
        Transform reward = Pooled().Single(t => t != explosion);
        Assert.True(reward.GetComponent<Collider2D>().enabled);
        Assert.Equal(10f, reward.GetComponent<ItemCorgiController>().Speed.y);
    }

    [Fact]
    public void AdCrateOffersHealthOnlyWhenHurtNeverSlotFiveAndOtherWeaponsAndWithoutAnAdJustBreaks()
    {
        Level();
        AdvertiseItem crate = Crate();
        Func<string[]> tap = () =>
        {
            // Reactivated each time because a tap deactivates the crate; the reward list is read
            // from a private field.
            crate.gameObject.SetActive(true);
            crate.OnMouseUpAsButton();
            return ((System.Collections.Generic.List<GameObject>)crate.Get("listReward"))?.Select(g => g.name).ToArray();
        };
        // With no ad ready the list is never built and only the explosion is pooled, so the crate
        // just breaks.
        Assert.Null(tap());
        Assert.Single(Pooled());
        Advertisement.MakeReady(ShowResult.Finished);
        // At full health with the starting weapon, Health and Slot5 are left out.
        Assert.Equal(new[] { "A1", "A2", "A3", "A4", "Gun1", "Gun3" }, tap());
        player.Health = 2;
        storage.SetWeapon(3);
        // Once hurt and on weapon 3, Health joins the list and Gun3 leaves it.
        Assert.Equal(new[] { "Health", "A1", "A2", "A3", "A4", "Gun1" }, tap());
    }

    [Fact]
    public void ItemShipWeavesDropsItsItemWhenTappedOrShotAndIsDestroyedPastTheScreen()
    {
        Level();
        ItemShip ship = Ship(), shotShip = Ship();
        ItemCorgiController item = ship.item, shotItem = shotShip.item;
        Host.Run(0.5f);
        // After half a second the ship has climbed above its start at y 2 and its gravity has
        // flipped from 4 to -4, which makes it weave.
        Assert.True(ship.transform.position.y > 2);
        Assert.Equal(-4f, ship.gravity);
        ship.SendMessage("OnMouseUpAsButton");
        Assert.True(item.transform.parent == null && item.enabled && item.GetComponent<Collider2D>().enabled);
        // Tapping also speeds the ship up from 2 to 10 so it leaves sooner.
        Assert.Equal(10f, ship.speedX);
        // A touch by the player's own body is not expected to release the item; only a collider on
        // the PlayerProjectiles layer does.
        shotShip.OnTriggerEnter2D(touch);
        GameObject shot = Go("Shot");
        shot.layer = LayerMask.NameToLayer("PlayerProjectiles");
        shotShip.OnTriggerEnter2D(Box(shot, 1, 1));
        Assert.True(shotItem.transform.parent == null && shotItem.enabled && shotItem.GetComponent<Collider2D>().enabled);
        Assert.Equal(8f, shotItem.Speed.y);
        Assert.Equal(shotShip.transform.position, Pooled("Explosion").Single().position);
        // Destroyed objects compare equal to null one frame later, so only the shot ship is gone
        // here.
        Host.Frame();
        Assert.True(shotShip == null && ship != null);
        Host.Run(2f);
        // Two more seconds carry the tapped ship past the screen, while its dropped item has
        // landed.
        Assert.True(ship == null && item.State.IsGrounded);
    }

    [Fact]
    public void SecretObjectRisesWithItsColliderOffThenTurnsItOn()
    {
        Level();
        // Created inactive so its fields and a gravity-free controller are in place before it
        // starts moving on activation.
        ObjectSecret secret = Box(Go("Secret", null, false), 1, 1).gameObject.AddComponent<ObjectSecret>();
        secret.timeMove = 0.5f;
        secret.speedMove = 2;
        secret.gameObject.AddComponent<CorgiController>().Gravity = 0;
        secret.gameObject.SetActive(true);
        Host.Run(0.25f);
        Assert.False(secret.GetComponent<Collider2D>().enabled);
        // Moving at speed 2 for 0.5 seconds lifts it about one unit from 0, hence the range, and
        // the collider comes back once it stops.
        Host.Run(0.5f);
        Assert.True(secret.GetComponent<Collider2D>().enabled);
        Assert.InRange(secret.transform.position.y, 0.99f, 1.05f);
    }

    [Fact]
    public void WeaponsChangeByKeysAndPanelWithPopupsAndResetOrSetWithout()
    {
        Level();
        CharacterShoot shoot = storage.characterShoot;
        // Alpha3 picks weapon index 2; plus, plus, minus then leave its level at 1.
        foreach (KeyCode key in new[] { KeyCode.Alpha3, KeyCode.KeypadPlus, KeyCode.KeypadPlus, KeyCode.KeypadMinus })
        {
            Host.Press(key);
            Host.Frame();
        }
        Assert.Same(storage.weapons[2], shoot.InitialWeapon);
        Assert.Equal("gun2", storage.skeletonAnimator.skeleton.skinName);
        Assert.Equal(1, shoot.WeaponLevel);
        // The first popup is expected one unit above the player.
        Assert.Equal(player.transform.position + Vector3.up, UnityEngine.Object.FindObjectOfType<TextMesh>().transform.position);
        storage.ChangeWeapon(5);
        level.changeWeapon.ChangeWeapon(1);
        Assert.Same(storage.weapons[1], shoot.CurrentWeapon);
        storage.SetWeapon(3);
        Assert.Equal("gun3", storage.skeletonAnimator.skeleton.skinName);
        storage.ResetWeapon();
        Assert.Same(storage.weapons[0], shoot.CurrentWeapon);
        Assert.Equal("gun0", storage.skeletonAnimator.skeleton.skinName);
        // SetWeapon and ResetWeapon add no popup, so five popups remain.
        Assert.Equal(new[] { "New Weapon", "LEvEL UP", "LEvEL UP", "LEvEL DOWN", "New Weapon" },
            UnityEngine.Object.FindObjectsOfType<TextMesh>().Select(t => t.text));
    }

    [Fact]
    public void AutoFireTogglesIsStoredAndStopsShootingWhenTurnedOff()
    {
        // Stored before loading so the level reads auto fire as on.
        PlayerPrefs.SetInt("AutoFire", 1);
        Level();
        GameObject on = level.autoFire.buttonAuto.gameObject;
        Assert.True(on.activeSelf);
        for (int auto = 0; auto < 2; auto++)
        {
            // Shooting is started before each toggle so the test can see whether turning auto fire
            // off stops it.
            InputManager.Instance.ShootStart();
            level.autoFire.ChangeAuto();
            Assert.Equal(auto, PlayerPrefs.GetInt("AutoFire"));
            Assert.Equal(auto == 1, InputManager.Instance.isShooting);
            Assert.Equal(auto == 1, on.activeSelf);
        }
    }

    [Fact]
    public void ShopOpensOnTouchSellsAndClosesRestoringTime()
    {
        Level();
        player.Health = 2;
        // Health 2 makes the Life entry buyable; 1000 gold covers any single item.
        Shop(1000);
        Assert.True(shop.isOpen && level.gui.PauseScreen.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { "150", "150", "225", "300" }, shopUi.itemShop.Select(i => i.textPrice.text));
        // Slot 1 is expected not to be buyable at the start, while every other slot is.
        Assert.Equal(new[] { true, false, true, true }, Items(i => i.buttonBuy.interactable));
        shopUi.ItemMoveIn();
        // Escape during the move-in is expected not to close the shop, so after 1.2 seconds all
        // items sit at normalPos.
        Host.Press(KeyCode.Escape);
        Host.Run(1.2f);
        Assert.Equal(shopUi.normalPos, shopUi.itemShop.Select(i => i.transform.localPosition.x));
        shopUi.itemShop[0].Buy();
        shopUi.itemShop[3].Buy();
        // 1000 minus 150 for the life and 300 for slot 3 leaves 550.
        Assert.Equal("550", level.gui.goldText.text);
        Assert.Equal(3, player.Health);
        Assert.Equal(2, storage.currentWeaponIndex);
        Assert.Equal(new[] { true, false, false, true }, shop.isBought);
        Assert.Equal(shop.isBought, Items(i => i.soldOutIcon.activeSelf));
        // After one gun is bought no other slot may be bought.
        Assert.DoesNotContain(true, Items(i => i.buttonBuy.interactable));
        Host.PressButton("Pause");
        Host.Run(1f);
        Assert.Equal("ShopIngameDisappear", shopUi.GetComponent<Animator>().playingState);
        // Time scale only returns to 1 when Disable runs, after the closing animation.
        shopUi.Disable();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(level.gui.PauseScreen.activeSelf || shop.isOpen || shopUi.gameObject.activeSelf);
    }

    [Fact]
    public void ShopSellsOneItemPerTypeKeepsItOnReopeningAndRefusesWhatCannotBePaid()
    {
        Level();
        player.Health = 2;
        // 300 gold pays for slot 2 at 225, leaving 75, which is too little for the Life entry at
        // 150.
        Shop(300);
        shopUi.itemShop[2].Buy();
        shopUi.Disable();
        // Reopening must keep the bought state instead of resetting the shop.
        shop.OnTriggerEnter2D(touch);
        Assert.Equal(new[] { false, false, true, false }, Items(i => i.soldOutIcon.activeSelf));
        // Every gun slot, bought or not, is greyed, since only one gun may be bought.
        Assert.Equal(new[] { false, true, true, true }, Items(i => i.deco.GetComponent<_2dxFX_GrayScale>().enabled));
        Assert.Equal(new[] { true, false, false, false }, Items(i => i.buttonBuy.interactable));
        shopUi.itemShop[0].Buy();
        Assert.True(shopUi.panelNotEnoughMoney.activeSelf);
        Assert.Equal(75, LWDataManager.GetGolds());
        Assert.Equal(2, player.Health);
        // Opening the full shop from here is expected to switch to the coin tab.
        shopUi.OpenShop();
        Assert.True(level.gui.panelShop.activeSelf && Context.isShowTabCoin);
    }

    [Fact]
    public void KillsDropAWeightedItemTossedAwayAndCountByNameReportedOnlyWhenSignedIn()
    {
        Level();
        foreach (string name in new[] { "Box", "Boss", "Tank", "Robot" })
        {
            // Before each kill, only the Robot pass expects the first-blood flag set, so it is set
            // by an earlier kill in this loop.
            Assert.Equal(name == "Robot", GameAchievement.isFirstBlood);
            // Weight 0 on the only item keeps these kills from dropping anything.
            Enemy(name, 1, new[] { 0 }, Pickup("X")).TakeDamage(1, null);
        }
        Assert.Equal(new[] { 1, 1, 1 }, new[] { "DESTROY_BOX", "KILL_TANK", "KILL_ROBOT" }.Select(key => PlayerPrefs.GetInt(key)));
        // Nothing is reported while the user is not signed in, though counts are still stored.
        Assert.Empty(Social.progressReports);
        Social.localUser.authenticated = true;
        // Two health makes the first hit survivable; weights 0 and 1 mean only "Drop" can be
        // chosen.
        ItemHealth soldier = Enemy("Soldier", 2, new[] { 0, 1 }, Pickup("Never"), Pickup("Drop"));
        soldier.TakeDamage(1, player.gameObject);
        Assert.Empty(Pooled());
        soldier.TakeDamage(1, player.gameObject);
        Assert.False(soldier.gameObject.activeSelf);
        Transform drop = Pooled("Drop").Single();
        // The drop appears one unit above the soldier at (2, 0, 0), at z 0.1.
        Assert.Equal(new Vector3(2, 1, 0.1f), drop.position);
        Assert.Equal(new Vector2(1, 7), drop.GetComponent<ItemCorgiController>().Speed);
        Assert.Equal(1, GameAchievement.numberSoldierKilled);
        // The shared id prefix is stripped so only each achievement's suffix and progress are
        // compared.
        Assert.Equal(new[] { ("strike", 10f), ("kill_box", 2f), ("the_killer", 0.5f), ("magic_gun", 0.2f) },
            Social.progressReports.Select(r => (r.id.Replace("com.rocket.supercommander.achievement_", string.Empty), (float)r.progress)));
    }

    [Fact]
    public void WeightedPicksNeverChooseAZeroWeightAndAllZeroDropsNothing()
    {
        Level();
        ItemHealth enemy = Enemy("Soldier", 1, new[] { 0, 2, 0, 1 }, Pickup("A"), Pickup("B"), Pickup("C"), Pickup("D"));
        // Forty picks with weights 0, 2, 0, 1 must only ever yield B or D.
        Assert.Equal(new[] { "B", "D" }, Enumerable.Range(0, 40).Select(_ => enemy.GetItem().name).Distinct().OrderBy(n => n));
        // All-zero weights must drop nothing, yet the kill still counts.
        Enemy("Soldier", 1, new[] { 0, 0 }, Pickup("A"), Pickup("B")).TakeDamage(1, null);
        Assert.Empty(Pooled());
        Assert.Equal(1, GameAchievement.numberSoldierKilled);
        ItemBonusSpawn bonus = Go<ItemBonusSpawn>("Bonus");
        bonus.itemConfig = new[] { 2, 0, 1 }.ToList();
        // The bonus spawner's picks are captured from console output, and the console is restored
        // before asserting.
        TextWriter console = Console.Out, log = new StringWriter();
        Console.SetOut(log);
        for (int i = 0; i < 30; i++) bonus.GetItem();
        Console.SetOut(console);
        // Splitting leaves an empty string after the final newline; after Distinct and Order it
        // comes first, so Skip(1) drops it and only indexes 0 and 2, the nonzero weights, remain.
        Assert.Equal(new[] { "  [log] 0", "  [log] 2" }, log.ToString().Split(Environment.NewLine).Distinct().Order().Skip(1));
        // An all-zero spawner is made to check that its frame runs without errors.
        Go<ItemBonusSpawn>("Empty").itemConfig = new[] { 0, 0 }.ToList();
        Host.Frame();
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ComboShowsFromTheSecondHitAndDisappearsAfterTheLastHitTimesOut()
    {
        Level();
        // No items, so hits only feed the combo counter.
        ItemHealth enemy = Enemy("Soldier", 10, new int[0]);
        ComboHitText combo = level.combo;
        Animator animator = combo.GetComponent<Animator>();
        enemy.TakeDamage(1, null);
        // A single hit does not show the combo.
        Assert.False(combo.gameObject.activeSelf);
        Host.Run(0.5f);
        enemy.TakeDamage(1, null);
        Assert.True(combo.gameObject.activeSelf);
        Assert.Equal("2X", combo.comboCount.text);
        Assert.Equal("Appear", animator.playingState);
        // Each hit restarts the timer: 0.9 seconds after the second hit the third still counts.
        Host.Run(0.9f);
        enemy.TakeDamage(1, null);
        Assert.Equal("3X", combo.comboCount.text);
        // The counter still shows one second after the last hit and turns to Disappear by 1.6
        // seconds.
        Host.Run(1f);
        Assert.Equal("Appear", animator.playingState);
        Host.Run(0.6f);
        Assert.Equal("Disappear", animator.playingState);
        combo.Disable();
        Assert.False(combo.gameObject.activeSelf || animator.enabled);
    }

    [Fact]
    public void ComboCountRestartsAfterTheGapAndWhenTheCounterIsEnabledAgain()
    {
        Level();
        ItemHealth enemy = Enemy("Soldier", 10, new int[0]);
        ComboHitText combo = level.combo;
        enemy.TakeDamage(1, null);
        // A 1.1 second gap ends the chain, so the next hit counts as the first again and shows
        // nothing.
        Host.Run(1.1f);
        enemy.TakeDamage(1, null);
        Assert.False(combo.gameObject.activeSelf);
        enemy.TakeDamage(1, null);
        Assert.Equal("2X", combo.comboCount.text);
        combo.Disable();
        // Toggling the counter off and on resets it, so the next hit again shows nothing.
        level.hitCount.gameObject.SetActive(false);
        level.hitCount.gameObject.SetActive(true);
        enemy.TakeDamage(1, null);
        Assert.False(combo.gameObject.activeSelf);
    }
}
