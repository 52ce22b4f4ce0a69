/*
 * Game-over panel offering a continue by rewarded ad or by gold. Enabling it resets its buttons,
 * logs the loss and shows an interstitial. A finished ad or a payment goes through Continue, which
 * hides the buttons and plays the disappear animation, and Disable restores the player, unpauses
 * and shows the HUD. The gold price starts from the checkpoint and doubles with each paid
 * continue.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class PanelDieController : MonoBehaviour
{

    public Image imageDie;
    public Camera playerCam;
    public Text coinText;
    Animator animator;
    public Button buttonAds;
    public Text textCoinReborn;
    public GameObject panelNotEnoughMoney;
    public Button buttonPayCoin,buttonClose;

    int indexDie;

    int priceReborn;
    public int startCoin = 25;

    /// <summary>
    /// Cleared when an ad continue is tried and set again after a paid continue, so ads are offered
    /// once between paid continues.
    /// </summary>
    bool canRebornByAds = true;

    void Awake()
    {
        animator = GetComponent<Animator>();
        // Computed once per instance: with startCoin 25 and checkpoint 2, the first continue costs
        // 75.
        priceReborn = startCoin * (LWDataManager.CurrentCheckpoint(Context.land,Context.level) + 1);
       
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        if (buttonAds != null)
        {
            buttonAds.gameObject.SetActive(true);
            // The ad button is usable only when an ad continue is still allowed and a rewarded
            // video is ready.
            buttonAds.interactable = canRebornByAds && Advertisement.IsReady("rewardedVideo");
        }
        buttonPayCoin.gameObject.SetActive(true);
        buttonClose.gameObject.SetActive(true);
        textCoinReborn.text = priceReborn + string.Empty;
        // The free-continue flag is set to 1 while this panel is up and cleared to 0 in Continue.
        LWDataManager.SetFreeCOntinue(Context.land,Context.level, 1);
        int checkpoint = LWDataManager.CurrentCheckpoint(Context.land, Context.level);

        Analytics.LogEndGameLose(string.Format("LAND_{0}_LEVEL_{1}_CHECKPOINT_{2}", Context.land, Context.level, checkpoint));
        PersistentSingleton<AdmobAds>.Instance.ShowInterstitial();
    }

    void Update()
    {
        // Gold is re-read every frame, so the label follows any change, such as purchases in the
        // shop opened by OpenShop.
        coinText.text = LWDataManager.GetGolds() + string.Empty;
    }

    public void SetTextureDie(Texture2D texture)
    {
        Sprite sprite = Sprite.Create(Context.textureLastscene, new Rect(0, 0, Context.textureLastscene.width, Context.textureLastscene.height), new Vector2(0, 0));
        imageDie.sprite = sprite;
    }

    public void Continue()
    {
        if (buttonAds != null)
        {
            buttonAds.gameObject.SetActive(false);
        }
        buttonPayCoin.gameObject.SetActive(false);
        buttonClose.gameObject.SetActive(false);
        // Requests a fresh interstitial after the one shown in OnEnable.
        PersistentSingleton<AdmobAds>.Instance.RequestInterstitial();
        LWDataManager.SetFreeCOntinue(Context.land, Context.level, 0);
        animator.Play("GameOverDisappear");
    }

    public void Disable()
    {
        CharacterBehavior player = FindObjectOfType<CharacterBehavior>();
        if (player != null)
        {
            Debug.Log("Player not null");
            // Unless the player is in testing mode, health is reset to 2 and the life text and
            // icons are updated before the respawn.
            if (!player.isTesting)
            {
                player.Health = 2;
                GUIManager.Instance.lifeText.text = string.Empty + player.Health;
                GUIManager.Instance.panelLife.UpdateLife(player,2);
            }
            player.RespawnPlayerAfterDie();
        }
        gameObject.SetActive(false);
        GUIManager.Instance.SetPause(false);
        DieController die = FindObjectOfType<DieController>();
        // Expects a DieController in the scene; its Resume runs after the panel hides and the GUI
        // is unpaused.
        die.Resume();
        GUIManager.Instance.HUD.SetActive(true);
    }

    public void GoToMenu()
    {
        Context.isShowLevel = true;
        Context.isShowUpgrade = false;
        LevelManager.Instance.GotoLevel("Contra_MainMenu");
    }

    public void ContinueByPayCoin()
    {
		if (LWDataManager.GetGolds () >= priceReborn) {
			indexDie++;
			LWDataManager.MinusGolds (priceReborn, null);
			GUIManager.Instance.RefreshGolds ();
			// Doubling gives 75, then 150, then 300 for later continues on this instance.
			priceReborn = priceReborn * 2;
			if (buttonAds != null) {
				buttonAds.interactable = true;
			}
			canRebornByAds = true;
			Continue ();
		} else {
			panelNotEnoughMoney.SetActive(true);
		}
	}

	public void ContinueWithAds(){
		canRebornByAds = false;
		// The outcome of the ad arrives in HandleShowResult.
		if (Advertisement.IsReady ("rewardedVideo")) {
			ShowOptions options = new ShowOptions
				();
			options.resultCallback = HandleShowResult;
			Advertisement.Show ("rewardedVideo", options);
			Context.isShowUnityAds = true;
		}
	}

    public void OpenShop()
    {
        Context.isShowTabCharacter = false;
        Context.isShowTabCoin = true;
        GUIManager.Instance.panelShop.SetActive(true);
    }

    /// <summary>
    /// Only a finished ad continues; a skipped or failed ad leaves the panel open.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                Continue();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

}
