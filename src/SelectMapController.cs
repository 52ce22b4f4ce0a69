/*
 * Runs the map selection sub-panel. It opens the demo panel when a LevelMessage arrives.
 * Navigation pushes Map onto the Context panel stack, stores in onClosePanel a message for the
 * next panel, then starts the disappear animation. Close returns to the panel popped from the
 * stack if there is one, else to home. A cheat panel, shown per Context.showCheatPanel, turns a
 * typed "land,level,checkpoint" into saved progress.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class SelectMapController : BaseSubPanel
{
    [SerializeField] private DemoMapPanel demoMapPanel;
    CompositeDisposable subsriptions;
    [SerializeField] private InputField inputLevel;
    [SerializeField] private MapLevelButton[] mapLevelButtons;

    [SerializeField] private GameObject cheatPanel;

    public override void Start()
    {
        base.Start();
        subsriptions = new CompositeDisposable();

        subsriptions.Add(
            MessageBroker.Default.Receive<MainMenuMessages.LevelMessage>().Subscribe(HandleLevelMessage));
    }

    /// <summary>
    /// Checked on each enable, so a change to Context.showCheatPanel shows on the next opening.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        cheatPanel.SetActive(Context.showCheatPanel);
    }

    void OnDestroy()
    {
        subsriptions.Dispose();
    }

    public override void Close()
    {
        // With a panel on the stack, its message is sent again so the player goes back to where
        // they came from; otherwise home.
        onClosePanel = delegate {
            if (Context.CanPopPanel())
            {
                var panel = Context.PopPanel();
                Context.PushMessage(panel);
                
              
                
            }
            else
            {
                MessageBroker.Default.Publish(new MainMenuMessages.HomePanelMessage());
            }
        };
        PlayDisAppear();
    }

    public void OnClickUpgrade()
    {
        Context.PushPanel(PanelEnum.Map);
        // Map was pushed first, so closing the upgrade panel can return here.
        onClosePanel = delegate {MessageBroker.Default.Publish(new MainMenuMessages.UpgradePanelMessage());};
        
        PlayDisAppear();
    }

    public void OnClickInapp()
    {
        Context.isShowTabCoin = true;
        Context.PushPanel(PanelEnum.Map);
        onClosePanel = delegate { MessageBroker.Default.Publish(new MainMenuMessages.ShopPanelMessage());};

        PlayDisAppear();
    }

    public override bool OnPressEscape()
    {
        // While the panel is busy, Escape is ignored and reported as not handled.
        if (isRuning)
        {
            return false;
        }

        // An open demo is closed alone, and false keeps the map as the main scene's Escape target.
        if (demoMapPanel.isActiveAndEnabled)
        {
            demoMapPanel.gameObject.SetActive(false);
            return false;
        }

        Close();
        return true;
    }

    public void OnClickGoToLevel()
    {
        // Example: "0,2,3" means land 0, level 2, checkpoint 3; fewer than three numbers makes the
        // parse or index throw.
        var text = inputLevel.text;

        //split land, level, checkpoint
        string[] split = text.Split(',');

        GoToLevel(int.Parse(split[0]), int.Parse(split[1]), int.Parse(split[2]));

        // Refreshes each level button so the jump shows at once.
        foreach (var button in mapLevelButtons)
        {
            button.UpdateUI();
        }
    }

    private void GoToLevel(int land, int level, int checkpoint)
    {
        // Inclusive loop: checkpoint 3 marks checkpoints 0 to 3, four calls.
        for (int i = 0; i <= checkpoint; i++)
        {
            LWDataManager.SetPassedCheckpoint(land, level, i, true);
        }

        LWDataManager.SetCurrentProcess(land, level);
        LWDataManager.SetPassLevelReal(land, level, true);
        LWDataManager.SetCurrentSelect(land, level);
        LWDataManager.SetCurrentCheckpoint(land, level, checkpoint);
    }


    #region handle messages

    public void HandleLevelMessage(MainMenuMessages.LevelMessage msg)
    {
        demoMapPanel.ShowDemo(msg.land, msg.level);
    }

    #endregion
}
