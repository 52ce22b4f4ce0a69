using System;
using UnityEngine;
using Xunit;

// The tests share static state (PlayerPrefs, singletons, the scene), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: the world, the engine's statics and the session flags start empty.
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
    }

    public void Dispose()
    {
        Host.Reset();
    }
}
