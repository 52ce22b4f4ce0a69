/*
 * Confirmation panel shown before entering a stage. ShowDemo picks one of three setups from saved
 * checkpoint progress and stores the Yes and No actions in onClickYes and onClickNo. OnClickYes
 * and OnClickNo run them and then hide the panel. A stage not yet past checkpoint 1 gets a preview
 * and a play prompt. A stage that is not the current one and has passed checkpoint 5, or one whose
 * current checkpoint is negative, gets a replay prompt. Otherwise the player may continue from the
 * last checkpoint, sometimes for gold, or replay. Every Yes or No action ends by loading a
 * "Contra_Map" scene through LevelManager.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UniRx;

public class DemoMapPanel : MonoBehaviour
{
    [SerializeField] Image demoImage;
    [SerializeField] Sprite[] database;
    [SerializeField] Text msgLevelText;
    [SerializeField] Text msgText;
    [SerializeField] Text yesLabel;
    [SerializeField] Text noLabel;
    [SerializeField] GameObject iconPlay;
    [SerializeField] GameObject panelCoin;
    public GameObject firstPanel;
    public GameObject SecondPanel;
    int land;
    int level;

    Context.OnDeletegateNone onClickYes;
    Context.OnDeletegateNone onClickNo;

    [SerializeField] int[] priceperCheckpoint;
    [SerializeField] Button yesButton;
    [SerializeField] Button noButton;

    public void ShowDemo(int land,int level)
    {
        gameObject.SetActive(true);

        this.land = land;
        this.level = level;
    
        // Progress is stored as "land-level"; "1-2" parses to land 1, level 2.
        string currentProcess = LWDataManager.GetCurrentProcess();
        var current = currentProcess.Split('-');

        int currentLevel = int.Parse(current[1]);
        int currentLand = int.Parse(current[0]);

        //ra mat chuong lan dau
        if (!LWDataManager.PassedCheckpoint(land, level, 1))
        {
            // Displayed numbers are 1-based, so land 0, level 0 shows "Stage 1:1". database holds
            // three previews per land, so land 1, level 2 uses index 1*3+2 = 5.
            msgLevelText.text = string.Format("Stage {0}:{1}", land + 1, level + 1);
            demoImage.sprite = database[land * 3 + level];

            firstPanel.SetActive(true);
            SecondPanel.SetActive(false);

            // First visit: Yes plays directly, and No resets the stage, which also loads it.
            onClickYes = () =>
            {
                OnClickPlay();
            };
            onClickNo = () =>
            {
                ResetLevel();
            };
            return;
        }

        // Replay prompt when another stage has passed checkpoint 5, or when this stage has a
        // negative current checkpoint.
        if (((level != currentLevel || land != currentLand) && LWDataManager.PassedCheckpoint(land, level, 5))
            ||
             LWDataManager.CurrentCheckpoint(land, level) < 0)
        {
            firstPanel.SetActive(true);
            SecondPanel.SetActive(false);
                
            msgText.text = "Are you sure to replay?";
            msgLevelText.text = string.Format("Replay Stage {0}:{1} ? ", land + 1, level + 1);
            yesLabel.text = "Yes";
            noLabel.text = "No";

            // Both choices clear progress and reload the stage from its start.
            onClickYes = () =>
            {
                ResetLevel();
            };

            onClickNo = () =>
            {
                ResetLevel();
            };
        }
        else
        {
            firstPanel.SetActive(false);
            SecondPanel.SetActive(true);

            msgText.text = "<color=yellow>continue</color>\nfrom last checkpoint";
            
            //xetcoin
            int coinIndex = land * 15 + level * 5 + LWDataManager.CurrentCheckpoint(land, level);
            
            // coinIndex allots 15 prices per land and 5 per level, so land 0, level 2, checkpoint
            // 3 gives 0+10+3 = 13. A price is shown only when that index exists in
            // priceperCheckpoint and FreeCoinContinue returns 1.
            if(coinIndex < priceperCheckpoint.Length && LWDataManager.FreeCoinContinue(land,level) == 1){
                                
                yesLabel.text = string.Format("{0}",priceperCheckpoint[coinIndex]);
                iconPlay.SetActive(false);
                panelCoin.SetActive(true);
                // Yes is left disabled while gold is below the price.
                if(LWDataManager.GetGolds() >= priceperCheckpoint[coinIndex]){
                    yesButton.interactable = true;
                }
                else{
                    yesButton.interactable = false;
                }
            }
            else{
                panelCoin.SetActive(false);
                iconPlay.SetActive(true);
                yesButton.interactable = true;
                yesLabel.text = "Play";
            }
            noLabel.text = "Replay";

            onClickYes = () =>
             {
                // Only the paid branch hides iconPlay, so its inactive state marks a continue that
                // costs gold.
                if(!iconPlay.activeInHierarchy){
                    LWDataManager.MinusGolds(priceperCheckpoint[coinIndex], null);
                }
                // Publishes a CoinMessage so subscribers such as CoinBar refresh the gold text.
                MessageBroker.Default.Publish(new ShopMessages.CoinMessage{
                });
				LWDataManager.SetCurrentSelect(land, level);
				Context.land = land;
				Context.level = level;
                
				LevelManager.Instance.GotoLevel("Contra_Map" + (level + 1));
				// Clears the paid-continue flag once the level load has been requested.
				LWDataManager.SetFreeCOntinue(land,level,0);
             };
            onClickNo = () =>
            {
                ResetLevel();
            };
        }
    }


    public void OnClickPlay()
    {
        LWDataManager.SetCurrentSelect(land, level);
        Context.land = land;
        Context.level = level;
        LevelManager.Instance.GotoLevel("Contra_Map" + (level + 1));
    }

    /// <summary>
    /// The stored action runs first, then the second panel and this panel are hidden.
    /// </summary>
    public void OnClickYes()
    {
        if (onClickYes != null)
        {
            onClickYes();
        }
        SecondPanel.SetActive(false);
        gameObject.SetActive(false);
    }
    public void OnClickNo()
    {
        if (onClickNo != null)
        {
            onClickNo();
        }
        SecondPanel.SetActive(false);
        gameObject.SetActive(false);
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    void ResetLevel()
    {
        // Clears the passed flags for checkpoints 0 to 5 inclusive. Checkpoint 0 is then marked
        // passed and current, so the stage restarts from its beginning.
        for (int i = 0; i <= 5; i++)
        {
            LWDataManager.SetPassedCheckpoint(land, level, i, false);
        }
        LWDataManager.SetPassedCheckpoint(land, level, 0, true);
        LWDataManager.SetCurrentCheckpoint(land, level, 0);

        LWDataManager.SetCurrentSelect(land, level);
        Context.land = land;
        Context.level = level;
        // Also clears the paid-continue flag, so a fresh run starts without a pending charge.
        LWDataManager.SetFreeCOntinue(Context.land, Context.level,0);
		LevelManager.Instance.GotoLevel("Contra_Map" + (level + 1));
    }
}
