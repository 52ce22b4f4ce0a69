/*
 * Main menu panel. The sound toggle switches music and effects together and saves the choice, and
 * Play leads to the intro, the tutorial or the map. Shop, in-app and credits push the Home panel
 * and leave a message to publish in onClosePanel before this panel's disappear animation starts.
 * Escape asks before quitting.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine.UI;

public class MainMenuController : BaseSubPanel
{

	[SerializeField]
    Toggle toggleSound;
	[SerializeField]
	float timeOutAnimation;
	float timeOut;
	int clickCount;

	/// <summary>
	/// The toggle is re-synced from saved data each time the panel is enabled.
	/// </summary>
	void OnEnable(){
		toggleSound.isOn = DataManager.GetMusic ();
		timeOut = timeOutAnimation;
	}
	public void OnToggleSound(bool isOn){
		if (isOn) {
			SoundManager.Instance.MusicOn = true;
			SoundManager.Instance.SfxOn = true;
			DataManager.SetMusic (true);
			SoundManager.Instance.UnPauseMusic();
		} else {
			SoundManager.Instance.MusicOn = false;
			SoundManager.Instance.SfxOn = false;
			DataManager.SetMusic (false);
			SoundManager.Instance.PauseMusic();
		}
	}

    public void OnClickPlay()
    {
		// Play routes by progress: the intro once, then the tutorial once, and from then on the
		// map through the Home panel.
		if (!LWDataManager.isShowIntro ()) {
			LWDataManager.SetShowIntro ();
            MoreMountains.Tools.Singleton<LevelManager>.Instance.GotoLevel("Contra_Intro");
		} else if (LWDataManager.IsFirstPlay ()) {
			LWDataManager.SetFirstPlay ();
            MoreMountains.Tools.Singleton<LevelManager>.Instance.GotoLevel("Tutorials");
		} else {
			Context.PushPanel (PanelEnum.Home);
			// The message is stored in onClosePanel rather than published here, and it is set
			// before PlayDisAppear starts.
			onClosePanel = () => {
				MessageBroker.Default.Publish(new MainMenuMessages.MapPanelMessage()); 
			};
			PlayDisAppear ();
		}
    }
    public void OnClickLeaderboard()
    {
        Context.ShowLeaderBoard();
    }
    public void OnClickAchievement()
    {
        Context.ShowAchievement();
    }
    public void OnClickShop()
    {
        Context.PushPanel(PanelEnum.Home);
        onClosePanel = () =>
        {
            MessageBroker.Default.Publish(new MainMenuMessages.ShopPanelMessage());
        };
        PlayDisAppear();
    }

	/// <summary>
	/// Same flow as OnClickShop, publishing the same shop message.
	/// </summary>
	public void OnClickInapp(){
        Context.PushPanel (PanelEnum.Home);
        onClosePanel = () =>
        {
            MessageBroker.Default.Publish(new MainMenuMessages.ShopPanelMessage()); 
        };
        PlayDisAppear ();
    }
    public void OnClickCredits()
    {
        Context.PushPanel(PanelEnum.Home);
        onClosePanel = () =>
        {
            MessageBroker.Default.Publish(new MainMenuMessages.CreditsPanelMessage());
        };
        PlayDisAppear();
    }

	public void OnclickLinkRate(){
		Application.OpenURL ("market://details?id=com.example.shooter");
	}


    public override bool OnPressEscape()
    {
        // While isRuning is true, Escape is reported as unhandled. Otherwise a Yes/No confirmation
        // appears, and only Yes quits the application.
        if (isRuning == true)
        {
            return false;
        }
        else
        {
            Context.Confirm.AddMessageYesNo("Are you sure to quit?", (e) =>
            {
                Application.Quit();
            }, null, null, null, "Yes", "No", false);
        }
        return true;
    }

	public void OnClickTitle(){
	}

}
