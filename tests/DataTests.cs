/*
 * Checks the saved-progress store and the menu panel stack. A fresh player owns only character 0,
 * starts at "0-0" and is flagged as first play. Gold is never spent past the balance. Checkpoints
 * and weapon levels are read back under the exact keys they were set with. Panels pop in reverse
 * push order.
 */
using System.Collections.Generic;
using UniRx;
using Xunit;

public class DataTests : GameTest
{
    [Fact]
    public void NewPlayerStartsWithCharacterZeroAtTheFirstLevel()
    {
        Assert.True(LWDataManager.IsOwnedCharacter(0));
        Assert.False(LWDataManager.IsOwnedCharacter(1));
        // Progress and selection both start at "0-0", and PassLevelReal(0, 0) already holds for
        // that first level.
        Assert.Equal("0-0", LWDataManager.GetCurrentProcess());
        Assert.Equal("0-0", LWDataManager.GetCurrentSelect());
        Assert.True(LWDataManager.PassLevelReal(0, 0));
        Assert.True(LWDataManager.IsFirstPlay());
        Assert.False(LWDataManager.isShowIntro());
        Assert.Equal(0, LWDataManager.currentCharacter);
        // SetFirstPlay flips IsFirstPlay from true to false for the rest of the run.
        LWDataManager.SetFirstPlay();
        Assert.False(LWDataManager.IsFirstPlay());
    }

    [Fact]
    public void GoldIsSpentOnlyWhenThereIsEnough()
    {
        LWDataManager.AddGolds(100);
        bool told = false;
        // Spending 150 out of 100 fails, runs the shortfall callback and leaves 100. Spending
        // exactly 100 then succeeds with a null callback and leaves 0.
        Assert.False(LWDataManager.MinusGolds(150, () => told = true));
        Assert.True(told);
        Assert.Equal(100, LWDataManager.GetGolds());
        Assert.True(LWDataManager.MinusGolds(100, null));
        Assert.Equal(0, LWDataManager.GetGolds());
    }

    [Fact]
    public void CheckpointsAreKeptPerLandAndLevel()
    {
        LWDataManager.SetPassedCheckpoint(1, 2, 3, true);
        LWDataManager.SetCurrentCheckpoint(1, 2, 3);
        Assert.True(LWDataManager.PassedCheckpoint(1, 2, 3));
        // Swapping land and level (2, 1) or asking for checkpoint 2 misses, so all three values
        // form the key. An unset current checkpoint reads 0.
        Assert.False(LWDataManager.PassedCheckpoint(2, 1, 3));
        Assert.False(LWDataManager.PassedCheckpoint(1, 2, 2));
        Assert.Equal(3, LWDataManager.CurrentCheckpoint(1, 2));
        Assert.Equal(0, LWDataManager.CurrentCheckpoint(2, 1));
    }

    [Fact]
    public void WeaponLevelsArePerCharacterAndGunWithTheHealthBonusUnderMinusOne()
    {
        LWDataManager.SetWeaponLevel(1, "2", 3);
        // Gun "-1" keeps its own level beside gun "2" for character 1, while unset character or
        // gun pairs read 0.
        LWDataManager.SetWeaponLevel(1, "-1", 2);
        Assert.Equal(3, LWDataManager.WeaponLevel(1, "2"));
        Assert.Equal(2, LWDataManager.WeaponLevel(1, "-1"));
        Assert.Equal(0, LWDataManager.WeaponLevel(0, "2"));
        Assert.Equal(0, LWDataManager.WeaponLevel(1, "1"));
    }

    [Fact]
    public void PanelStackGoesBackInOrderThroughTheMatchingMessages()
    {
        var shown = new List<string>();
        MessageBroker.Default.Receive<MainMenuMessages.HomePanelMessage>().Subscribe(m => shown.Add("home"));
        MessageBroker.Default.Receive<MainMenuMessages.MapPanelMessage>().Subscribe(m => shown.Add("map"));
        MessageBroker.Default.Receive<MainMenuMessages.UpgradePanelMessage>().Subscribe(m => shown.Add("upgrade"));
        Context.PushPanel(PanelEnum.Home);
        Context.PushPanel(PanelEnum.Map);
        Context.PushPanel(PanelEnum.Upgrade);
        // Each popped panel is pushed back as a message that reaches its own subscriber, so the
        // log reads upgrade, map, home.
        while (Context.CanPopPanel())
        {
            Context.PushMessage(Context.PopPanel());
        }
        Assert.Equal(new[] { "upgrade", "map", "home" }, shown);
        Context.PushPanel(PanelEnum.Map);
        // InitStack empties the stack even right after a push.
        Context.InitStack();
        Assert.False(Context.CanPopPanel());
    }
}
