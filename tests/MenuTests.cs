/*
 * Drives the main menu, intro and map scenes through the test host and checks panels, animator
 * states, saved progress and the active scene. Each test seeds saved data through LWDataManager
 * and flags on Context, loads a scene, then acts on it through button handlers, Escape presses,
 * single frames and timed runs. Animation end events such as OnAppear and OnDisappear are called
 * directly, because the panel switches the tests check only happen after them. The helpers fetch
 * UI members by passing their names as strings to Get and casting the result, so those strings
 * must match the member names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using MoreMountains.CorgiEngine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Sets isShowLevel before the load so the scene sees it while starting, then runs one frame.
    /// With map true it calls the map's OnAppear directly so later taps find the map fully shown.
    /// </summary>
    static MenuScene Menu(bool map = false)
    {
        Context.isShowLevel = map;
        Load("Contra_MainMenu");
        Host.Frame();
        if (map) MenuScene.Current.map.OnAppear();
        return MenuScene.Current;
    }

    /// <summary>
    /// With both marks set, Play from home opens the map (see the panel stack test) instead of the
    /// Tutorials scene that a fresh save leads to.
    /// </summary>
    static void Returning()
    {
        LWDataManager.SetShowIntro();
        LWDataManager.SetFirstPlay();
    }

    /// <summary>
    /// Joins sprite name, x scale, interactable flag and label, e.g. "levelState2 1.2 True 1-2" for
    /// the selected level; a locked level gives "levelState0 1 False " with an empty label, hence
    /// the trailing space.
    /// </summary>
    static string State(MapLevelButton b) => ((Image)b.Get("buttonImage")).sprite.name + " " + b.transform.localScale.x + " "
        + ((Button)b.Get("button")).interactable + " " + ((Text)b.Get("levelText")).text;

    static string Text(object owner, string field) => ((Text)owner.Get(field)).text;

    /// <summary>
    /// activeSelf ignores parent objects, so a child of a hidden parent still counts as active
    /// here.
    /// </summary>
    static bool Active(object owner, string field) => ((GameObject)owner.Get(field)).activeSelf;

    /// <summary>
    /// The intro animation plays only once after SetShowIntro, and the first Play after it goes to
    /// the tutorial and clears the first-play mark.
    /// </summary>
    [Fact]
    public void MenuPlaysItsIntroOnceAndPlayAfterTheIntroGoesToTheTutorialOnce()
    {
        LWDataManager.SetShowIntro();
        MenuScene menu = Menu();
        Assert.Equal("Intro", menu.home.GetComponent<Animator>().playingState);
        Assert.True(menu.darkPanel.activeSelf);
        // The dark panel is cleared within 0.1 s, and menu music is playing by then.
        Host.Run(0.1f);
        Assert.False(menu.darkPanel.activeSelf);
        Assert.Equal("menuMusic", SoundManager.Instance.backgroundMusic.name);
        menu.home.OnClickPlay();
        Host.Frame();
        Assert.Equal("Tutorials", ActiveScene);
        Assert.False(LWDataManager.IsFirstPlay());

        // The second load plays no Intro state and leaves the dark panel off, since the intro mark
        // has been used up.
        menu = Menu();
        Assert.Null(menu.home.GetComponent<Animator>().playingState);
        Assert.False(menu.darkPanel.activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void HomeOpensShopStoreAndCreditsOnceItsDisappearAnimationEnds()
    {
        // Each tap is paired with the panel it should open; both shop and in-app land on the shop
        // panel.
        var taps = new (Action<MainMenuController> tap, string panel)[]
            { (h => h.OnClickShop(), "shop"), (h => h.OnClickInapp(), "shop"), (h => h.OnClickCredits(), "credits") };
        foreach (var (tap, panel) in taps)
        {
            MenuScene menu = Menu();
            tap(menu.home);
            // Until OnDisappear runs, home stays the showing panel while its DisAppear state
            // plays.
            Assert.Equal("DisAppear", menu.home.GetComponent<Animator>().playingState);
            Assert.Equal("home", menu.Showing());
            menu.home.OnDisappear();
            Host.Frame();
            Assert.Equal(panel, menu.Showing());
            // Each tap records Home as the panel to come back to, which PopPanel returns.
            Assert.Equal(PanelEnum.Home, Context.PopPanel());
        }
    }

    [Fact]
    public void SoundToggleSwitchesMusicAndEffectsAndIsRemembered()
    {
        MenuScene menu = Menu();
        SoundManager sound = SoundManager.Instance;
        Assert.True(menu.soundToggle.isOn);
        // Turning the toggle off stops music and effects, saves the choice through DataManager and
        // pauses the music; the reload below checks that the saved choice is read back.
        menu.soundToggle.isOn = false;
        Assert.False(sound.MusicOn || sound.SfxOn || DataManager.GetMusic());
        Assert.True(sound.musicPaused);

        menu = Menu();
        Assert.False(menu.soundToggle.isOn);
        Assert.True(SoundManager.Instance.musicPaused);
        menu.soundToggle.isOn = true;
        Assert.True(sound.MusicOn && sound.SfxOn && DataManager.GetMusic());
        Assert.False(sound.musicPaused);
    }

    [Fact]
    public void MenuReportsCoinsAndCheckpointsAndOpensBoardsAchievementsAndTheRatePage()
    {
        // On load the menu reports the 300 coins to one leaderboard and a second score, expected
        // as 2 with these two checkpoints saved, in that order.
        LWDataManager.AddGolds(300);
        LWDataManager.SetPassedCheckpoint(1, 2, 4, true);
        LWDataManager.SetPassedCheckpoint(0, 1, 5, true);
        MenuScene menu = Menu();
        Assert.Equal(new (long, string)[] { (300, "YOUR_TOP_COIN_LEADERBOARD_ID"), (2, "YOUR_TOP_SCORE_LEADERBOARD_ID") }, Social.scoreReports);
        menu.home.OnClickLeaderboard();
        menu.home.OnClickAchievement();
        menu.home.OnclickLinkRate();
        Assert.Equal((1, 1), (Social.leaderboardsShown, Social.achievementsShown));
        Assert.Equal("market://details?id=com.example.shooter", Application.openedURL);
    }

    /// <summary>
    /// Escape on home opens a quit confirm; No leaves the app running and only Yes asks to quit.
    /// Once credits has been requested from home, Escape no longer opens the confirm.
    /// </summary>
    [Fact]
    public void EscapeOnHomeAsksBeforeQuittingAndOnlyYesQuits()
    {
        MenuScene menu = Menu();
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.Equal("Are you sure to quit?", Context.Confirm.message);
        Context.Confirm.OnClickNo();
        Assert.False(Application.quitRequested);
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Context.Confirm.OnClickYes();
        Assert.True(Application.quitRequested);

        menu.home.OnClickCredits();
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.False(Context.Confirm.isShowing);
    }

    [Fact]
    public void FlagsOpenUpgradeOrMapOnLoadAndEscapeClosesTheCurrentPanel()
    {
        // The flag opens upgrade on load and is cleared in Context, while PlayerPrefs still holds
        // "true" under the same key.
        Context.isShowUpgrade = true;
        MenuScene menu = Menu();
        Assert.Equal("upgrade", menu.Showing());
        Assert.False(Context.isShowUpgrade);
        Assert.Equal("true", PlayerPrefs.GetString("isShowUpgrade"));
        // Escape on upgrade asks nothing; it plays DisAppear and, once that ends, shows the map
        // rather than home.
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.False(Context.Confirm.isShowing);
        Assert.Equal("DisAppear", menu.upgrade.GetComponent<Animator>().playingState);
        menu.upgrade.OnDisappear();
        Host.Frame();
        Assert.Equal("map", menu.Showing());

        // isShowLevel works the same way: the map opens and the flag is cleared.
        menu = Menu(true);
        Assert.Equal("map", menu.Showing());
        Assert.False(Context.isShowLevel);
    }

    [Fact]
    public void PanelStackTakesCloseBackToThePanelItCameFrom()
    {
        Returning();
        MenuScene menu = Menu();
        menu.home.OnClickPlay();
        menu.home.OnDisappear();
        Host.Frame();
        // Close before OnAppear has run leaves the map animator with no state, so nothing is
        // closed until the appear step ends.
        menu.map.Close();
        Assert.Null(menu.map.GetComponent<Animator>().playingState);
        menu.map.OnAppear();
        menu.map.OnClickUpgrade();
        menu.map.OnDisappear();
        Host.Frame();
        Assert.Equal("upgrade", menu.Showing());
        // Closing upgrade goes back to the map that opened it, with no frame needed between.
        menu.upgrade.Close();
        menu.upgrade.OnDisappear();
        Assert.Equal("map", menu.Showing());

        menu.map.OnAppear();
        // In-app from the map opens the shop on its first tab with isShowTabCoin left false.
        menu.map.OnClickInapp();
        menu.map.OnDisappear();
        Host.Frame();
        Assert.Equal("shop", menu.Showing());
        Assert.False(Context.isShowTabCoin);
        Assert.True(menu.tabs[0].isOn);
        menu.shop.OnAppear();
        menu.shop.OnClickExit();
        menu.shop.OnDisappear();
        Assert.Equal("map", menu.Showing());

        menu.map.OnAppear();
        // Closing the map goes home, and the stack is empty afterwards.
        menu.map.Close();
        menu.map.OnDisappear();
        Assert.Equal("home", menu.Showing());
        Assert.False(Context.CanPopPanel());
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void SplashPulsesTheButtonsInRealTimeThenStartsTheirAnimators()
    {
        SplashController splash = Menu().splash;
        GameObject[] buttons = { splash.buttonPlay, splash.buttonLeaderboard, splash.buttonAchievement, splash.buttonShop,
            splash.buttonSound, splash.buttonRate, splash.buttonCredits };
        // A time scale of 0.5 shows the pulse runs on real time: at 0.25 s the shop button is
        // scaled 1.1 to 1.2 and the play icon is tilted to 350 to 356 degrees, a small negative
        // angle as Unity reports Euler angles in 0 to 360.
        Time.timeScale = 0.5f;
        splash.ShowButton();
        Host.Run(0.25f);
        Assert.InRange(splash.buttonShop.transform.localScale.x, 1.1f, 1.2f);
        Assert.InRange(splash.buttonPlay.transform.GetChild(0).eulerAngles.z, 350f, 356f);
        Assert.DoesNotContain(buttons, b => b.GetComponent<Animator>().enabled);
        // The animators switch on between 0.25 and 0.35 s, and a second later every button except
        // play is back to scale 1 with the play icon level.
        Host.Run(0.1f);
        Assert.All(buttons, b => Assert.True(b.GetComponent<Animator>().enabled));
        Host.Run(1f);
        Assert.All(buttons.Skip(1), b => Assert.Equal(1f, b.transform.localScale.x));
        Assert.Equal(0f, splash.buttonPlay.transform.GetChild(0).eulerAngles.z, 3);
    }

    [Fact]
    public void IntroBlinksInRealTimeAndClosesToTheTutorialOnFirstPlayElseToTheMap()
    {
        Load("Contra_Intro");
        IntroController intro = IntroScene.Current.intro;
        // With time scale 0 the eye still blinks, so the blink runs on real time; it stays hidden
        // for the first second, until EndAnimation shows the text and image.
        Time.timeScale = 0f;
        Host.Run(1f);
        Assert.False(intro.eyeObj.activeSelf);
        intro.EndAnimation();
        Assert.True(intro.text.gameObject.activeSelf && intro.image.gameObject.activeSelf);
        var eye = new List<bool>();
        // Runs are cumulative: samples at 0.75, 1.575, 1.725, 1.875, 2.7 and 3.55 s give on, off,
        // on, off, on, off.
        foreach (float t in new[] { 0.75f, 0.825f, 0.15f, 0.15f, 0.825f, 0.85f })
        {
            Host.Run(t);
            eye.Add(intro.eyeObj.activeSelf);
        }
        Assert.Equal(new[] { true, false, true, false, true, false }, eye);
        intro.CloseIntro();
        Host.Frame();
        Assert.Equal("Tutorials", ActiveScene);
        Assert.False(LWDataManager.IsFirstPlay());

        // First play is now cleared, so closing a second intro loads the main menu with the map
        // showing.
        Load("Contra_Intro");
        IntroScene.Current.intro.CloseIntro();
        Host.Frame();
        Assert.Equal("Contra_MainMenu", ActiveScene);
        Assert.Equal("map", MenuScene.Current.Showing());
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TappingALevelOnTheMapOpensItsStageAndYesPlaysIt()
    {
        // The first button opens the stage dialog as Stage 1:1; Yes loads Contra_Map1 and stores
        // the selection as "0-0", land and level counted from zero.
        MenuScene menu = Menu(true);
        menu.levelButtons[0].OnClickLevelButton();
        Assert.True(menu.stage.gameObject.activeSelf);
        Assert.Equal("Stage 1:1", Text(menu.stage, "msgLevelText"));
        menu.stage.OnClickYes();
        Host.Frame();
        Assert.Equal("Contra_Map1", ActiveScene);
        Assert.Equal("0-0", LWDataManager.GetCurrentSelect());
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void LevelButtonsShowCurrentPassedAndLockedLevelsTheSelectedCharacterAndCheckpoints()
    {
        // Progress and selection at land 0 level 1, land 1 level 0 passed, character 2,
        // checkpoints 0 to 2 passed with 2 current.
        LWDataManager.SetCurrentProcess(0, 1);
        LWDataManager.SetCurrentSelect(0, 1);
        LWDataManager.SetPassLevelReal(1, 0, true);
        LWDataManager.currentCharacter = 2;
        for (int i = 0; i < 3; i++) LWDataManager.SetPassedCheckpoint(0, 1, i, true);
        LWDataManager.SetCurrentCheckpoint(0, 1, 2);
        MenuScene menu = Menu(true);
        MapLevelButton[] b = menu.levelButtons;
        // Expected: 1-1 passed; 1-2 current with sprite 2 at scale 1.2; the third locked, not
        // interactable and unlabeled; the fourth, 2-1, passed through SetPassLevelReal(1, 0).
        Assert.Equal(new[] { "levelState1 1 True 1-1", "levelState2 1.2 True 1-2", "levelState0 1 False ", "levelState1 1 True 2-1" },
            b.Take(4).Select(State));

        // Only the selected level shows the character marker, built from the current character's
        // skeleton asset with skin gun0.
        Assert.False(Active(b[0], "characterImage"));
        Assert.True(Active(b[1], "characterImage"));
        SkeletonGraphic character = ((GameObject)b[1].Get("characterImage")).GetComponent<SkeletonGraphic>();
        Assert.Same(b[1].dataAsset[2], character.skeletonDataAsset);
        Assert.Equal("gun0", character.Skeleton.skinName);

        Image[] checkpoints = (Image[])b[1].Get("checkpoints");
        // Passed checkpoints use checkpoint1 and the current one checkpoint0, and slots beyond the
        // three set are hidden. The current one fades: at 0.5 s its alpha is 0.7 to 0.95, while
        // passed ones stay at 1.
        Assert.Equal(new[] { "checkpoint1", "checkpoint1", "checkpoint0" }, checkpoints.Take(3).Select(c => c.sprite.name));
        Assert.DoesNotContain(checkpoints.Skip(3), c => c.gameObject.activeSelf);
        Host.Run(0.5f);
        Assert.InRange(checkpoints[2].color.a, 0.7f, 0.95f);
        Assert.Equal(1f, checkpoints[1].color.a);

        // A tap on 2-1 gives a coming-soon confirm instead of the stage; the selected level, with
        // checkpoints passed, opens on the second panel.
        b[3].OnClickLevelButton();
        Assert.Equal("Comming soon !", Context.Confirm.message);
        Assert.False(menu.stage.gameObject.activeSelf);
        b[1].OnClickLevelButton();
        Assert.True(menu.stage.SecondPanel.activeSelf);
    }

    [Fact]
    public void StageDialogOffersFirstPlayReplayOrContinueAndReplayResetsTheCheckpoints()
    {
        // With no checkpoints the dialog shows only its first panel and the stage0 image.
        MenuScene menu = Menu(true);
        DemoMapPanel stage = menu.stage;
        Action tap = menu.levelButtons[0].OnClickLevelButton;
        tap();
        Assert.True(stage.firstPanel.activeSelf && !stage.SecondPanel.activeSelf);
        Assert.Equal("stage0", ((Image)stage.Get("demoImage")).sprite.name);
        stage.OnClickClose();

        // A passed checkpoint with current checkpoint -1 turns the prompt into a replay question.
        LWDataManager.SetPassedCheckpoint(0, 0, 1, true);
        LWDataManager.SetCurrentCheckpoint(0, 0, -1);
        tap();
        Assert.Equal("Replay Stage 1:1 ? ", Text(stage, "msgLevelText"));
        Assert.Equal("Are you sure to replay?", Text(stage, "msgText"));
        stage.OnClickClose();

        // Current checkpoint 3 switches to the second panel, whose No button reads Replay.
        LWDataManager.SetCurrentCheckpoint(0, 0, 3);
        LWDataManager.SetPassedCheckpoint(0, 0, 5, true);
        tap();
        Assert.True(stage.SecondPanel.activeSelf && !stage.firstPanel.activeSelf);
        Assert.Equal("Replay", Text(stage, "noLabel"));
        stage.OnClickClose();

        // With progress moved on to 0-1, Yes replays: checkpoint 0 stays passed, 1 to 5 are
        // cleared, current becomes 0, then the map loads.
        LWDataManager.SetCurrentProcess(0, 1);
        tap();
        Assert.Equal("Are you sure to replay?", Text(stage, "msgText"));
        stage.OnClickYes();
        Assert.True(LWDataManager.PassedCheckpoint(0, 0, 0));
        Assert.DoesNotContain(Enumerable.Range(1, 5), i => LWDataManager.PassedCheckpoint(0, 0, i));
        Assert.Equal(0, LWDataManager.CurrentCheckpoint(0, 0));
        Host.Frame();
        Assert.Equal("Contra_Map1", ActiveScene);
    }

    [Fact]
    public void ContinueIsFreeUntilTheFreeContinueIsUsedThenCostsTheCheckpointPrice()
    {
        // Checkpoint 1 passed, 2 current and 80 coins: with the free continue untouched, Yes reads
        // Play, shows the play icon and is usable.
        LWDataManager.SetPassedCheckpoint(0, 0, 1, true);
        LWDataManager.SetCurrentCheckpoint(0, 0, 2);
        LWDataManager.AddGolds(80);
        MenuScene menu = Menu(true);
        DemoMapPanel stage = menu.stage;
        Action tap = menu.levelButtons[0].OnClickLevelButton;
        Button yes = (Button)stage.Get("yesButton");
        tap();
        Assert.Equal("Play", Text(stage, "yesLabel"));
        Assert.True(Active(stage, "iconPlay") && !Active(stage, "panelCoin") && yes.interactable);
        stage.OnClickClose();

        // Setting the free continue value to 1 makes continuing cost 100 here, shown in the coin
        // panel, and Yes is off as 80 is below 100.
        LWDataManager.SetFreeCOntinue(0, 0, 1);
        tap();
        Assert.Equal("100", Text(stage, "yesLabel"));
        Assert.True(!Active(stage, "iconPlay") && Active(stage, "panelCoin") && !yes.interactable);
        stage.OnClickClose();
        LWDataManager.SetPassedCheckpoint(1, 0, 1, true);
        LWDataManager.SetCurrentCheckpoint(1, 0, 1);
        LWDataManager.SetFreeCOntinue(1, 0, 1);
        // A LevelMessage for land 1 level 0 refreshes the open dialog for that level, priced 150.
        MessageBroker.Default.Publish(new MainMenuMessages.LevelMessage { land = 1, level = 0 });
        Assert.Equal("150", Text(stage, "yesLabel"));
        stage.OnClickClose();

        // With 120 coins Yes pays 100, leaving 20, resets the free continue to 0 and loads the map
        // at checkpoint 2.
        LWDataManager.AddGolds(40);
        tap();
        Assert.True(yes.interactable);
        stage.OnClickYes();
        Assert.Equal(20, LWDataManager.GetGolds());
        Assert.Equal(0, LWDataManager.FreeCoinContinue(0, 0));
        Host.Frame();
        Assert.Equal("Contra_Map1", ActiveScene);
        Assert.Equal(2, LWDataManager.CurrentCheckpoint(0, 0));
    }

    [Fact]
    public void MapCheatJumpsToACheckpointAndEscapeClosesTheStageDialogFirst()
    {
        // The cheat field takes "land,level,checkpoint": here it sets progress and selection to
        // 0-2, marks the level passed, passes checkpoints 0 to 3 and makes 3 current, and the
        // level buttons refresh at once.
        Context.showCheatPanel = true;
        MenuScene menu = Menu(true);
        Assert.True(Active(menu.map, "cheatPanel"));
        menu.cheatInput.text = "0,2,3";
        menu.map.OnClickGoToLevel();
        Assert.Equal(("0-2", "0-2", 3), (LWDataManager.GetCurrentProcess(), LWDataManager.GetCurrentSelect(), LWDataManager.CurrentCheckpoint(0, 2)));
        Assert.True(LWDataManager.PassLevelReal(0, 2));
        Assert.Equal(new[] { true, true, true, true, false }, Enumerable.Range(0, 5).Select(i => LWDataManager.PassedCheckpoint(0, 2, i)));
        MapLevelButton[] b = menu.levelButtons;
        Assert.Equal(new[] { "levelState1 1 True 1-1", "levelState2 1.2 True 1-3" }, new[] { b[0], b[2] }.Select(State));
        Assert.Equal((false, true), (Active(b[0], "characterImage"), Active(b[2], "characterImage")));
        Assert.Equal(4, ((Image[])b[2].Get("checkpoints")).Count(c => c.gameObject.activeSelf));

        // The first Escape only closes the stage dialog, leaving the map animator untouched; the
        // second plays the map's DisAppear and ends at home.
        menu.levelButtons[0].OnClickLevelButton();
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.False(menu.stage.gameObject.activeSelf);
        Assert.Null(menu.map.GetComponent<Animator>().playingState);
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.Equal("DisAppear", menu.map.GetComponent<Animator>().playingState);
        menu.map.OnDisappear();
        Assert.Equal("home", menu.Showing());
    }

    [Fact]
    public void CreditsScrollInRealTimeToTheirHeightRestartOnOpenAndCloseBackHome()
    {
        MenuScene menu = Menu();
        PanelCreditController credits = menu.credits;
        menu.home.OnClickCredits();
        menu.home.OnDisappear();
        Host.Frame();
        // Opening credits starts character1 running; CompletedAnimation sets both characters to
        // idle.
        Assert.Equal("run", credits.character1.AnimationState.Current(0));
        credits.CompletedAnimation();
        Assert.Equal(("idle", "idle"), (credits.character1.AnimationState.Current(0), credits.character2.AnimationState.Current(0)));
        // With time scale 0 the list still scrolls on real time, reaching 195 to 210 at 2 s and
        // stopping at about 1200 by 13 s.
        Time.timeScale = 0f;
        Host.Run(2f);
        Assert.InRange(credits.scrollRect.anchoredPosition.y, 195f, 210f);
        Host.Run(11f);
        Assert.InRange(credits.scrollRect.anchoredPosition.y, 1200f, 1202f);

        // Close starts character2 running, and reopening resets the scroll to 0.
        credits.Close();
        Assert.Equal("run", credits.character2.AnimationState.Current(0));
        credits.OnDisappear();
        Assert.Equal("home", menu.Showing());
        menu.home.OnAppear();
        menu.home.OnClickCredits();
        menu.home.OnDisappear();
        Assert.Equal(0f, credits.scrollRect.anchoredPosition.y);
        Assert.Empty(Host.errors);
    }
}
