/*
 * Runs the main menu, switching sub-panels in response to UniRx messages. Awake initialises
 * Context and plays the home intro only while Context.isShowIntro is false, hiding the dark
 * overlay 0.1 seconds later in that case and at once otherwise. Start subscribes one handler per
 * panel message into a single CompositeDisposable, which OnDestroy disposes. It then starts the
 * music, resets the panel stack and opens Upgrade or Map directly when Context asks for it. Last,
 * it reports saved gold and the number of passed checkpoints to two leaderboards through Unity's
 * Social API. Escape is passed to whichever sub-panel the Show methods made current.
 */
using System;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UniRx;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Random = System.Random;

public class MainMenuScene : BaseScene
{
    [Header("UI References")] [SerializeField]
    private BaseSubPanel HomePanel;

    [SerializeField] private BaseSubPanel UpgradePanel;
    [SerializeField] private BaseSubPanel ShopPanel;
    [SerializeField] private BaseSubPanel SelectMapPanel;
    [SerializeField] private BaseSubPanel CreditsPanel;
    [SerializeField] private GameObject darkPanel;

    /// <summary>
    /// Target for Escape; each Show method sets it to the panel it opens.
    /// </summary>
    private BaseSubPanel _currentSubPanel;

    CompositeDisposable subsriptions;

    [Header("Sound & Music")] //Description in inspector
    public AudioClip musicBackground;

    private void Awake()
    {
        Context.Init();

        if (!Context.isShowIntro)
        {
           HomePanel.GetComponent<Animator>().Play("Intro",0);
            Context.isShowIntro = true;
            // Invoke calls the method by name, so renaming DisableDarkPanel would stop the delayed
            // call.
            Invoke("DisableDarkPanel", .1f);
        }
        else
        {
            DisableDarkPanel();
        }
    }

    void Start()
    {
        subsriptions = new CompositeDisposable();

        subsriptions.Add(MessageBroker.Default.Receive<MainMenuMessages.HomePanelMessage>()
            .Subscribe(HandleHomePanelMessage));
        subsriptions.Add(MessageBroker.Default.Receive<MainMenuMessages.UpgradePanelMessage>()
            .Subscribe(HandleUpgradePanelMessage));
        subsriptions.Add(MessageBroker.Default.Receive<MainMenuMessages.ShopPanelMessage>()
            .Subscribe(HandleShopPanelMessage));
        subsriptions.Add(
            MessageBroker.Default.Receive<MainMenuMessages.MapPanelMessage>().Subscribe(HandleMapPanelMessage));
        subsriptions.Add(MessageBroker.Default.Receive<MainMenuMessages.CreditsPanelMessage>()
            .Subscribe(HandleCredisPanelMessage));

        if (musicBackground != null)
        {
            SoundManager.Instance.PlayBackgroundMusic(musicBackground);
        }

        // The panel stack is reset here, before any flag below can open another panel.
        Context.InitStack();
        Context.isIngame = false;
        _currentSubPanel = HomePanel;

        // Each flag is cleared once used. If both flags are set, both panels are activated and
        // Map, opened second, becomes the Escape target.
        if (Context.isShowUpgrade)
        {
            HomePanel.gameObject.SetActive(false);
            ShowUpgrade();
            Context.isShowUpgrade = false;
            // Saves that the upgrade screen has been shown.
            PlayerPrefs.SetString("isShowUpgrade", "true");
        }

        if (Context.isShowLevel)
        {
            HomePanel.gameObject.SetActive(false);
            ShowMap();
            Context.isShowLevel = false;
        }

        

        #region game center **************************

        // The result passed to the callback is ignored, so a failed report has no effect here.
        Social.ReportScore(LWDataManager.GetGolds(),
            "YOUR_TOP_COIN_LEADERBOARD_ID", delegate(bool result) { });

        // Counts passed checkpoints over 3 zones, 3 levels and 5 checkpoints, at most 45; e.g. a
        // player who has passed every checkpoint of one level scores 5.
        int playerScore = 0;
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                for (int k = 0; k < 5; k++)
                {
                    if (LWDataManager.PassedCheckpoint(i, j, k))
                    {
                        playerScore++;
                    }
                }
            }
        }


        Social.ReportScore(playerScore, "YOUR_TOP_SCORE_LEADERBOARD_ID", delegate(bool result) { });

        #endregion
        
    }

    private void DisableDarkPanel()
    {
        darkPanel.SetActive(false);
    }

    private void OnDestroy()
    {
        subsriptions.Dispose();
    }

    private void ShowHome()
    {
        _currentSubPanel = HomePanel;

        HomePanel.gameObject.SetActive(true);
    }

    private void ShowUpgrade()
    {
        _currentSubPanel = UpgradePanel;

        UpgradePanel.gameObject.SetActive(true);
    }

    private void ShowShop()
    {
        _currentSubPanel = ShopPanel;

        ShopPanel.gameObject.SetActive(true);
    }

    private void ShowMap()
    {
        _currentSubPanel = SelectMapPanel;

        SelectMapPanel.gameObject.SetActive(true);
    }

    private void ShowCredits()
    {
        _currentSubPanel = CreditsPanel;

        CreditsPanel.gameObject.SetActive(true);
    }

    protected override void OnPause()
    {
    }

    protected override void OnResume()
    {
    }

    protected override void OnPressEscape()
    {
        if (_currentSubPanel != null)
        {
            var handleResult = _currentSubPanel.OnPressEscape();
            // A true result means the sub-panel handled Escape itself, so home becomes the Escape
            // target again.
            if (handleResult && _currentSubPanel != HomePanel)
            {
                _currentSubPanel = HomePanel;
            }
        }
    }

    #region Message handle

    /// <summary>
    /// Each message type maps to one Show method; the Show methods only activate their panel and
    /// turn none off.
    /// </summary>
    public void HandleHomePanelMessage(MainMenuMessages.HomePanelMessage msg)
    {
        ShowHome();
    }

    public void HandleUpgradePanelMessage(MainMenuMessages.UpgradePanelMessage msg)
    {
        ShowUpgrade();
    }

    public void HandleShopPanelMessage(MainMenuMessages.ShopPanelMessage msg)
    {
        ShowShop();
    }

    public void HandleMapPanelMessage(MainMenuMessages.MapPanelMessage msg)
    {
        ShowMap();
    }

    public void HandleCredisPanelMessage(MainMenuMessages.CreditsPanelMessage msg)
    {
        ShowCredits();
    }

    #endregion
}
