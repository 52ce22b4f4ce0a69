/*
 * Drives whole levels through loading, checkpoint save and restore, the equip panel, level and
 * land completion, death and revive, pause, controller layout and camera helpers. L and P read the
 * current level and its player, so they are valid only after a level scene has loaded. Saved
 * progress is written through LWDataManager before Load, and OnLevel adds test objects to each
 * level scene as it loads, before the assertions run. Many tests end by checking Host.errors is
 * empty, so a scene step that errored quietly still fails the test.
 */
using System;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using static SceneKit;

public class LevelTests : GameTest
{
    static LevelScene L => LevelScene.Current;
    static CharacterBehavior P => L.Player;

    /// <summary>Adds objects to each level scene as it is built.</summary>
    static void OnLevel(Action<LevelScene> add) =>
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.name != "Contra_MainMenu") add(LevelScene.Current); };

    /// <summary>
    /// Sends the trigger message with the player's collider, as if the player had walked into the
    /// area.
    /// </summary>
    static void Touch(MonoBehaviour area) => area.SendMessage("OnTriggerEnter2D", P.GetComponent<Collider2D>());

    /// <summary>
    /// One marker per x position, all spawning the same enemy, in the order given; the restore test
    /// checks which markers survive.
    /// </summary>
    static ObjectSpawnController2 Spawns(GameObject enemy, params float[] xs)
    {
        var spawns = Go<ObjectSpawnController2>("Spawns");
        spawns.listObjects = xs.Select(x =>
        {
            var marker = Go<ObjectSpawner>("Spawn" + x, spawns.transform);
            marker.transform.position = new Vector3(x, 0, 0);
            marker.objectToSpawn = enemy;
            return marker;
        }).ToList();
        return spawns;
    }

    /// <summary>
    /// A life counts only if its icon is both shown and white.
    /// </summary>
    static int Lit(PanelLifeController life) => life.lifeIcons.Count(i => i.gameObject.activeSelf && i.color == Color.white);

    [Fact]
    public void LevelStartsWithTheChosenCharacterAndItsHealthBonus()
    {
        LWDataManager.currentCharacter = 1;
        // A health upgrade for character 1 that the test expects to raise maximum health to 5.
        LWDataManager.SetWeaponLevel(1, "-1", 2);
        Load("Contra_Map1");
        Host.Run(0.2f);
        Assert.Equal("Player1(Clone)", P.name);
        Assert.Equal(5, P.BehaviorParameters.MaxHealth);
        Assert.Equal(5, P.Health);
        // The player starts at x -6, inside the left boundary at -10.
        Assert.Equal(-6f, P.transform.position.x);
        Assert.Equal(5, L.life.lifeIcons.Count(i => i.gameObject.activeSelf));
        Assert.Equal(5, Lit(L.life));
        Assert.Same(P.transform, L.proCamera.CameraTargets[0].TargetTransform);
        Assert.False(L.equip.gameObject.activeSelf);
        Assert.Equal(-10f, L.bounds.LeftBoundary);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void CheckpointRestoreCapsHealthAtTheDefaultMaxAndDropsPassedSpawns()
    {
        // Resumes from checkpoint 2 of land 0 level 0, with gun 2 and 6 health saved.
        LWDataManager.SetCurrentCheckpoint(0, 0, 2);
        LWDataManager.SetLevelGun(2);
        LWDataManager.SetLevelHealth(6);
        LWDataManager.SetWeaponLevel(0, "-1", 2);
        ObjectSpawnController2 mixed = null, behind = null;
        OnLevel(level =>
        {
            GameObject enemy = Prefab("Enemy");
            // The checkpoint sits at x 35, so markers at 30 and 20 are behind it and dropped while
            // 70 and 60 stay.
            mixed = Spawns(enemy, 70, 60, 30, 20);
            behind = Spawns(enemy, 30);
        });
        Load("Contra_Map1");
        Assert.Equal(new Vector3(35, 12, 0), P.GetComponentInChildren<PlayerCheckPoint>().savePoint);
        Assert.Equal(35f, P.transform.position.x);
        Assert.Equal(2, P.GetComponent<PlayerBulletStorage>().currentWeaponIndex);
        // The saved 6 is capped at the default maximum of 5.
        Assert.Equal(5, P.Health);
        Assert.Equal(5, Lit(L.life));
        Assert.Equal(new[] { "Spawn70", "Spawn60" }, mixed.listObjects.Select(s => s.name));
        Assert.All(mixed.GetComponentsInChildren<ObjectSpawner>(true).Skip(2), s => Assert.False(s.gameObject.activeSelf));
        // A controller whose only marker is behind the checkpoint ends up with an empty list.
        Assert.Empty(behind.listObjects);
        Assert.Equal(0, L.pool.transform.childCount);
        Assert.Equal(35f, Camera.main.transform.position.x, 3);
        Assert.Equal(35f, L.applying.boundLeft.transform.position.x);
        // The left boundary moves from -10 to 33 only after the first tenth of a second.
        Assert.Equal(-10f, L.bounds.LeftBoundary);
        Host.Run(0.1f);
        Assert.Equal(33f, L.bounds.LeftBoundary);
        Assert.True(L.equip.gameObject.activeSelf);
        // The equip panel opens on restore and stops time.
        Assert.Equal(0f, Time.timeScale);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void EquipPanelOffersTheOtherGunsPricedByCheckpointAndRestoresTimeOnClose()
    {
        LWDataManager.currentCharacter = 2;
        LWDataManager.SetCurrentCheckpoint(0, 0, 1);
        LWDataManager.SetLevelGun(1);
        LWDataManager.SetLevelHealth(2);
        LWDataManager.AddGolds(300);
        // Slot 0 of the special offer is a gun priced 150 and slot 1 is left null.
        OnLevel(level => level.equip.itemSpecial = new[] { GameData.Item("3", "Bullet7", ItemType.GUN, 150), null });
        Load("Contra_Map1");
        Assert.Equal(2, P.Health);
        Host.Run(0.1f);
        Assert.Equal(0f, Time.timeScale);
        // Gun 1, the saved weapon, is not offered; the special shows as Gun-7.
        Assert.Equal(new[] { "Gun-0", "Gun-2", "Gun-7", "Gun-4" }, L.equipButtons.Select(b => b.textName.text));
        Assert.Equal(new[] { "125", "250", "187", "375" }, L.equipButtons.Select(b => b.textPrice.text));
        L.equipButtons[3].EquipWeapon();
        Assert.True(L.equipButtons[3].panelNotEnoughMoney.activeSelf);
        // The 375 gun costs more than the 300 gold, so nothing is charged.
        Assert.Equal(300, LWDataManager.GetGolds());
        L.equipButtons[2].EquipWeapon();
        // 300 minus the 187 price leaves 113.
        Assert.Equal(113, LWDataManager.GetGolds());
        Assert.Equal("113", L.gui.goldText.text);
        // Buying the special item with id "3" moves the player to weapon index 3.
        Assert.Equal(3, P.GetComponent<PlayerBulletStorage>().currentWeaponIndex);
        Assert.Equal("Disappear", L.equip.GetComponent<Animator>().playingState);
        // Time stays stopped until Disappear runs at the end of the closing animation.
        Assert.Equal(0f, Time.timeScale);
        L.equip.Disappear();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(L.equip.gameObject.activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void CheckpointSavesProgressAndLightsItsMarkerOnceLanded()
    {
        LWDataManager.currentCharacter = 2;
        Load("Contra_Map1");
        P.Health = 2;
        P.GetComponent<PlayerBulletStorage>().SetWeapon(3);
        P.transform.position = L.checkpoints[1].transform.position;
        Touch(L.checkpoints[1]);
        var marker = UnityEngine.Object.FindObjectOfType<CheckPointController>();
        // The marker appears six units above the camera centre at the checkpoint's x 35, then
        // drops to land.
        Assert.Equal(new Vector3(35, Camera.main.transform.position.y + 6, 0), marker.transform.position);
        Assert.False(L.checkpoints[1].GetComponent<BoxCollider2D>().enabled);
        // Touching checkpoint 1 marks checkpoints 1 and 2 passed and makes 2 current, with health
        // 2 and gun 3 saved.
        Assert.True(LWDataManager.PassedCheckpoint(0, 0, 1) && LWDataManager.PassedCheckpoint(0, 0, 2));
        Assert.Equal(2, LWDataManager.CurrentCheckpoint(0, 0));
        Assert.Equal(2, LWDataManager.GetLevelHealth());
        Assert.Equal(3, LWDataManager.GetLevelGun());
        Assert.Equal(new[] { "win LAND_0_LEVEL_0_CHECKPOINT_2" }, Analytics.events);
        Host.Frame();
        Assert.False(marker.textSave.activeSelf);
        // The save text and outline appear only after the marker has had two seconds to land; its
        // head uses the sprite for character 2.
        Host.Run(2f);
        Assert.True(marker.textSave.activeSelf && marker.textCheckpoint.activeSelf && marker.outline.enabled);
        Assert.True(marker.GetComponent<Animator>().enabled);
        Assert.Same(marker.headSprites[2], marker.head.GetComponent<SpriteRenderer>().sprite);

        // Reloading resumes at x 35, and touching the same checkpoint again logs no new event.
        Load("Contra_Map1");
        Assert.Equal(35f, P.transform.position.x);
        Touch(L.checkpoints[1]);
        Assert.Single(Analytics.events);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void LevelEndUnlocksTheNextLevelAndShowsTheMap()
    {
        Context.level = 1;
        Load("Contra_Map2");
        Touch(L.end);
        Host.Run(0.5f);
        Assert.Equal("Contra_MainMenu", ActiveScene);
        Assert.Equal("map", MenuScene.Current.Showing());
        // Finishing level 1 of land 0 unlocks level 2 with its first checkpoint, marks checkpoint
        // 5 of level 1 passed and clears its current checkpoint to -1.
        Assert.True(LWDataManager.PassLevelReal(0, 2) && LWDataManager.PassedCheckpoint(0, 2, 0));
        Assert.True(LWDataManager.PassedCheckpoint(0, 1, 5));
        Assert.Equal(-1, LWDataManager.CurrentCheckpoint(0, 1));
        Assert.Equal("0-2", LWDataManager.GetCurrentProcess());
        Assert.Equal("0-2", LWDataManager.GetCurrentSelect());
        Assert.True(GameAchievement.isMap2Completed);
        Assert.False(GameAchievement.isMap3Completed);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void EndOfTheThirdLevelUnlocksTheNextLandInstead()
    {
        Context.level = 2;
        Load("Contra_Map3");
        Touch(L.end);
        Host.Run(0.5f);
        Assert.True(LWDataManager.PassLevelReal(1, 0) && LWDataManager.PassedCheckpoint(1, 0, 0));
        // After the third level, index 2, there is no level 3 in land 0; land 1 level 0 is
        // unlocked instead.
        Assert.False(LWDataManager.PassLevelReal(0, 3));
        Assert.Equal("1-0", LWDataManager.GetCurrentProcess());
        Assert.Equal("1-0", LWDataManager.GetCurrentSelect());
        Assert.True(GameAchievement.isMap3Completed);
        Assert.Equal("map", MenuScene.Current.Showing());
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void EndZoneEndsTheLandWithARewardAndClaimGoesToTheMenu()
    {
        Context.level = 2;
        ObjectEndZone zone = null;
        OnLevel(level =>
        {
            zone = Go<ObjectEndZone>("EndZone");
            var skeletons = GameData.Skeletons();
            zone.characterReward = GameData.Card(3, skeletons[3], 0);
            zone.coinReward = GameData.Card(0, skeletons[0], 0);
            // The coin card keeps a fixed name so the second run can be told from the character
            // reward.
            zone.coinReward.name = "2000 coins";
        });
        Load("Contra_Map3");
        Touch(zone);
        Assert.True(L.reward.gameObject.activeSelf);
        Assert.Equal("Character 3", L.reward.characterName.text);
        // The first clear gives character 3 and no gold.
        Assert.True(LWDataManager.IsOwnedCharacter(3) && LWDataManager.GetGolds() == 0);
        Assert.True(LWDataManager.PassLevelReal(1, 0) && LWDataManager.PassedCheckpoint(0, 2, 5));
        Assert.Equal(-1, LWDataManager.CurrentCheckpoint(0, 2));
        L.reward.ClaimReward();
        Host.Run(0.5f);
        Assert.Equal("upgrade", MenuScene.Current.Showing());

        // With character 3 already owned, the same zone pays 2000 gold, and claiming leads to the
        // map instead of upgrade.
        Load("Contra_Map3");
        Touch(zone);
        Assert.Equal("2000 coins", L.reward.characterName.text);
        Assert.Equal(2000, LWDataManager.GetGolds());
        L.reward.ClaimReward();
        Host.Run(0.5f);
        Assert.Equal("map", MenuScene.Current.Showing());
        Assert.Empty(Host.errors);
    }

    /// <summary>
    /// Damages the player and lets a second pass for the death sequence.
    /// </summary>
    static void Die(int damage)
    {
        P.TakeDamage(damage, null);
        Host.Run(1f);
    }

    /// <summary>
    /// Closes the death panel and waits the half second the test above shows time needs to resume.
    /// </summary>
    static void Revive()
    {
        L.panelDie.Disable();
        Host.Run(0.5f);
    }

    [Fact]
    public void DeathGreysTheViewAndAnAdRevivesThePlayerOnce()
    {
        Advertisement.MakeReady(ShowResult.Finished);
        Load("Contra_Map1");
        // Three damage kills the starting player and stops time at once.
        P.TakeDamage(3, null);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(L.gui.HUD.activeSelf);
        Assert.True(L.die.playerCam.gameObject.activeSelf);
        // Two frames at 60 per second are enough for the grey background to appear.
        Host.Run(2 / 60f);
        Assert.True(L.die.imageBackground.gameObject.activeSelf);
        Host.Run(1f);
        Assert.Equal(1f, L.die.grayScale._EffectAmount);
        Assert.True(L.panelDie.gameObject.activeSelf);
        Assert.False(L.die.imageBackground.gameObject.activeSelf);
        Assert.Same(Context.textureLastscene, L.panelDie.imageDie.sprite.texture);
        Assert.False(L.die.playerCam.enabled);
        Assert.Equal(1, GameAchievement.numberPlayerDie);
        Assert.Equal(1, AdmobAds.Instance.interstitialsShown);
        // One free ad continue is counted for land 0 level 0, and the coin price at checkpoint 0
        // is 25.
        Assert.Equal(1, LWDataManager.FreeCoinContinue(0, 0));
        Assert.Equal("25", L.panelDie.textCoinReborn.text);
        Assert.True(L.panelDie.buttonAds.interactable);

        L.panelDie.ContinueWithAds();
        Assert.Equal("GameOverDisappear", L.panelDie.GetComponent<Animator>().playingState);
        Assert.Equal(0, LWDataManager.FreeCoinContinue(0, 0));
        L.panelDie.Disable();
        // After the ad revive the player comes back with 2 health, shown in icons and text.
        Assert.Equal(2, P.Health);
        Assert.Equal(2, Lit(L.life));
        Assert.Equal("2", L.gui.lifeText.text);
        Assert.True(L.gui.HUD.activeSelf);
        Assert.False(L.panelDie.gameObject.activeSelf);
        // Time stays stopped on return and resumes after half a second, when the grey effect has
        // gone.
        Assert.Equal(0f, Time.timeScale);
        Host.Run(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, L.die.grayScale._EffectAmount);

        Die(2);
        // The single free continue is used, so the ad button is disabled on the second death.
        Assert.False(L.panelDie.buttonAds.interactable);
        L.panelDie.GoToMenu();
        Host.Run(0.5f);
        Assert.Equal("map", MenuScene.Current.Showing());
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void RevivePriceGrowsWithTheCheckpointAndDoublesAfterEachPaidRevive()
    {
        LWDataManager.SetCurrentCheckpoint(0, 0, 2);
        LWDataManager.AddGolds(100);
        Load("Contra_Map1");
        Host.Run(0.1f);
        // The equip panel opens at checkpoint 2, so it is closed before dying.
        L.equip.Disappear();
        Die(3);
        // At checkpoint 2 a revive costs 75, and 100 gold leaves 25 after paying.
        Assert.Equal("75", L.panelDie.textCoinReborn.text);
        L.panelDie.ContinueByPayCoin();
        Assert.Equal(25, LWDataManager.GetGolds());
        Assert.Equal("25", L.gui.goldText.text);
        Revive();
        Die(2);
        // The price doubles to 150 after a paid revive, which 25 gold cannot cover.
        Assert.Equal("150", L.panelDie.textCoinReborn.text);
        L.panelDie.ContinueByPayCoin();
        Assert.True(L.panelDie.panelNotEnoughMoney.activeSelf);
        Assert.Equal(25, LWDataManager.GetGolds());
        Assert.True(L.panelDie.buttonPayCoin.gameObject.activeSelf);
        L.panelDie.OpenShop();
        Assert.True(L.gui.panelShop.activeSelf && Context.isShowTabCoin);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void PauseResumesTimeAndMusicOnlyOnceItsPanelHasGone()
    {
        Load("Contra_Map1");
        GUIManager.Instance.SetPause(true);
        Assert.True(L.pause.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        L.pause.Resume();
        Assert.Equal("PanelPauseDisappear", L.pause.GetComponent<Animator>().playingState);
        // Resume only starts the closing animation; time returns when Disable runs.
        Assert.Equal(0f, Time.timeScale);
        L.pause.Disable();
        Assert.False(L.pause.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        GUIManager.Instance.SetPause(true);
        L.pause.GoToMenu();
        Host.Frame();
        Assert.Equal("Contra_MainMenu", ActiveScene);
        // Going to the menu shows one interstitial.
        Assert.Equal(1, AdmobAds.Instance.interstitialsShown);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ControllerConfigAppliesTheStoredLayoutAndClosesBackToThePauseScreen()
    {
        LWDataManager.indexController = 3;
        // Moves the configurable jump button before loading so the stored layout picks up this
        // position.
        OnLevel(level => level.config.buttonJump.localPosition = new Vector3(10, 20, 0));
        Load("Contra_Map1");
        GUIManager.Instance.SetPause(true);
        L.pause.ShowControllerConfig();
        Host.Frame();
        Assert.False(L.pause.gameObject.activeSelf);
        Assert.True(SoundManager.Instance.musicPaused);
        Assert.Equal(0f, Time.timeScale);
        // Layout 3 is stored, and its third content position takes the moved jump button.
        Assert.Equal(new Vector3(10, 20, 0), L.content.position[2]);
        Assert.Equal(-1f, L.gui.panelGameButton.transform.localScale.x);
        Assert.Equal(-1f, L.config.panelButtonMove.transform.localScale.x);
        Assert.Equal(new Vector3(-69f, 1.32f, 0), L.gui.buttonJump.localPosition);
        Assert.Equal(new Vector3(98f, 154f, 0), L.config.buttonFire.localPosition);

        L.layouts[2].toggleButton.isOn = true;
        // Toggling a layout stores its index and repositions the in-game buttons at once.
        Assert.Equal(2, LWDataManager.indexController);
        Assert.Equal(new Vector3(94f, 1.32f, 0), L.gui.buttonJump.localPosition);
        Assert.Equal(-1f, L.gui.panelButtonMove.transform.localScale.x);
        L.layouts[0].toggleButton.isOn = true;
        Assert.Equal(1f, L.gui.panelGameButton.transform.localScale.x);
        Assert.Equal(1f, L.config.panelController.transform.localScale.x);

        Host.Press(KeyCode.Escape);
        Host.Frame();
        // Escape is expected to be ignored until OnAppear has run.
        Assert.NotEqual("DisAppear", L.config.GetComponent<Animator>().playingState);
        L.config.OnAppear();
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.Equal("DisAppear", L.config.GetComponent<Animator>().playingState);
        L.config.OnDisappear();
        Assert.False(L.config.gameObject.activeSelf);
        Assert.True(L.pause.gameObject.activeSelf);
        L.pause.Disable();
        // Music and time resume only when the pause panel is disabled after the config panel
        // closes.
        Assert.False(SoundManager.Instance.musicPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void CameraHelpersFollowTheMainCameraAndLookAheadOfThePlayer()
    {
        Load("Contra_Map1");
        // The die camera copies the main camera's position and size each frame.
        L.camera.gameObject.AddComponent<PlayerCamera>().camFollow = L.die.playerCam;
        var offset = Go<PlayerCenterOffset>("CenterOffset");
        offset.cam2D = L.proCamera;
        L.camera.orthographicSize = 6f;
        P.transform.position = new Vector3(20, 0, 0);
        Host.Run(1f);
        CameraTarget target = L.proCamera.CameraTargets[0];
        // Facing right the target is offset 3 ahead, so the camera settles at 20 + 3 = 23.
        Assert.Equal(new Vector2(3, 0), target.TargetOffset);
        Assert.Equal(23f, L.camera.transform.position.x, 3);
        Assert.Equal(L.camera.transform.position, L.die.playerCam.transform.position);
        Assert.Equal(6f, L.die.playerCam.orthographicSize);
        P.transform.localScale = new Vector3(-1, 1, 1);
        Host.Frame();
        // Flipping the player's x scale moves the look-ahead to -3.
        Assert.Equal(new Vector2(-3, 0), target.TargetOffset);
        offset.isLockCam = true;
        Host.Frame();
        // Locking the camera removes the look-ahead.
        Assert.Equal(Vector2.zero, target.TargetOffset);
        Assert.Empty(Host.errors);
    }
}
