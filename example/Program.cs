using System;
using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the host's part for a new player: menu, Play, intro, tutorial, pause and back to the menu,
/// Play to the map, level 1-1 through a checkpoint to its end, and the map with 1-2 open. Each step
/// prints what it shows.
/// </summary>
public static class Program
{
    /// <summary>
    /// Exceptions thrown in messages and coroutines do not stop this run; Host collects them and
    /// the last line reports how many there were.
    /// </summary>
    public static void Main()
    {
        Scenes.Register();

        Step("Start the game");
        // LoadScene only asks for the scene, which is built at the edge of the next frame, so
        // frames must run before MenuScene.Current is read.
        SceneManager.LoadScene("Contra_MainMenu");
        Host.Run(0.5f);
        MenuScene menu = MenuScene.Current;
        menu.splash.ShowButton();
        Host.Run(0.7f);
        Say("scene " + Scene() + ", showing " + menu.Showing() + ", sound " + (menu.soundToggle.isOn ? "on" : "off")
            + ", gold " + LWDataManager.GetGolds());

        Step("Tap Play (first time)");
        menu.home.OnClickPlay();
        // A scene asked for during the tap loads at this frame's edge, not at once.
        Host.Frame();
        Say("scene " + Scene());

        Step("The intro plays, then Close");
        IntroScene.Current.intro.EndAnimation();
        Host.Run(1f);
        Say("story text shown: " + IntroScene.Current.intro.text.gameObject.activeSelf + ", eye open: " + IntroScene.Current.intro.eyeObj.activeSelf);
        IntroScene.Current.intro.CloseIntro();
        Host.Run(1f);
        ShowLevel();

        Step("Pause, then Menu");
        GUIManager.Instance.SetPause(true);
        Host.Frame();
        Say("pause screen shown: " + LevelScene.Current.pause.gameObject.activeSelf + ", time scale " + Time.timeScale);
        LevelScene.Current.pause.GoToMenu();
        Host.Run(0.5f);
        menu = MenuScene.Current;
        Say("scene " + Scene() + ", showing " + menu.Showing() + ", interstitials shown " + AdmobAds.Instance.interstitialsShown);

        Step("Tap Play: the home panel closes and the map opens");
        menu.home.OnClickPlay();
        Host.Frame();
        Say("home panel plays \"" + menu.home.GetComponent<Animator>().playingState + "\"");
        menu.home.OnDisappear();
        Host.Frame();
        menu.map.OnAppear();
        Say("showing " + menu.Showing() + "; " + Levels(menu));

        Step("Tap level 1-1");
        menu.levelButtons[0].OnClickLevelButton();
        Host.Frame();
        Say("stage dialog: \"" + menu.stage.Get("msgLevelText").Get("text") + "\"");
        menu.stage.OnClickYes();
        Host.Run(1f);
        ShowLevel();

        Step("Walk to the first checkpoint");
        LevelScene level = LevelScene.Current;
        // The host sends no trigger messages, so the player is moved onto the checkpoint and its
        // OnTriggerEnter2D is called by hand; the level's end is reached the same way.
        level.Player.transform.position = level.checkpoints[0].transform.position;
        level.checkpoints[0].OnTriggerEnter2D(level.Player.GetComponent<Collider2D>());
        Host.Run(1.5f);
        CheckPointController marker = UnityEngine.Object.FindObjectOfType<CheckPointController>();
        Say("checkpoint 1 saved: " + LWDataManager.PassedCheckpoint(0, 0, 1) + ", resume from " + LWDataManager.CurrentCheckpoint(0, 0)
            + ", marker landed and lit: " + marker.textSave.activeSelf + ", analytics " + string.Join("; ", Analytics.events));

        Step("Reach the end of the level");
        level.Player.transform.position = level.end.transform.position;
        level.end.OnTriggerEnter2D(level.Player.GetComponent<Collider2D>());
        Host.Run(0.5f);
        menu = MenuScene.Current;
        Say("scene " + Scene() + ", showing " + menu.Showing() + "; " + Levels(menu));

        Say(Host.errors.Count == 0 ? "done" : Host.errors.Count + " script errors");
    }

    static string Scene() => SceneManager.GetActiveScene().name;

    static void ShowLevel()
    {
        CharacterBehavior player = LevelScene.Current.Player;
        Say("scene " + Scene() + ", character " + LWDataManager.currentCharacter + " at " + player.transform.position + ", grounded "
            + player.GetComponent<CorgiController>().State.IsGrounded + ", health " + player.Health + "/" + player.BehaviorParameters.MaxHealth
            + ", camera at x " + Camera.main.transform.position.x.ToString("F1"));
    }

    /// <summary>
    /// Describes the first three buttons; "level" counts from zero, so level 0 prints as 1-1.
    /// </summary>
    static string Levels(MenuScene menu) => string.Join(", ", menu.levelButtons.Take(3).Select(b =>
    {
        string name = "1-" + ((int)b.Get("level") + 1);
        bool open = ((UnityEngine.UI.Button)b.Get("button")).interactable;
        // A scale above 1 marks the current level and wins over open or locked.
        return name + (b.transform.localScale.x > 1f ? " current" : open ? " open" : " locked");
    }));

    static void Step(string text) => Console.WriteLine("\n== " + text);

    static void Say(string text) => Console.WriteLine("   " + text);
}
