/*
 * Checks that pressing play before SetFirstPlay loads the intro scene, while after it the home
 * panel plays its disappear animation and the map appears only after OnDisappear runs.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void NewPlayerGoesToTheIntroAndAReturningPlayerToTheMapOnceHomeHasClosed()
    {
        Load("Contra_MainMenu");
        MenuScene.Current.home.OnClickPlay();
        Host.Frame();
        Assert.Equal("Contra_Intro", ActiveScene);

        LWDataManager.SetFirstPlay();
        Load("Contra_MainMenu");
        MenuScene menu = MenuScene.Current;
        menu.home.OnClickPlay();
        Host.Frame();
        // The map stays hidden while the home panel animates.
        Assert.Equal("DisAppear", menu.home.GetComponent<Animator>().playingState);
        Assert.False(menu.map.gameObject.activeSelf);
        // OnDisappear is called directly here, and the next frame lets the menu switch to the map.
        menu.home.OnDisappear();
        Host.Frame();
        Assert.Equal("map", menu.Showing());
        // Neither run may log errors.
        Assert.Empty(Host.errors);
    }
}
