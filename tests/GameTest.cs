using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The tests share static state (PlayerPrefs, singletons, the scene), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: the world, the engine's statics and the session flags start empty, and the
/// example's scene builders are registered.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Host.Reset();
        Context.isShowIntro = Context.isShowLevel = Context.isShowUpgrade = false;
        Context.isShowTabCharacter = Context.isShowTabCoin = Context.isIngame = false;
        Context.isShowUnityAds = Context.showCheatPanel = false;
        Context.land = Context.level = 0;
        Context.Init();
        Context.InitStack();
        Time.timeScale = 1f;
        Scenes.Register();
    }

    /// <summary>Loads a scene and runs its first frame.</summary>
    protected static void Load(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
        Host.Frame();
    }

    protected static string ActiveScene => SceneManager.GetActiveScene().name;

    public void Dispose()
    {
        Host.Reset();
    }
}
