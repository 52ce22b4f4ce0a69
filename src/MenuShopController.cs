/*
 * Shop panel whose scroll views are switched by Toggles. OnEnable can preselect the character or
 * coin tab from one-shot Context flags. Each toggle change shows or hides its matching view. Exit
 * and Escape first close an open character detail or reward panel before closing the shop. Outside
 * a game, closing sets onClosePanel to reopen the previous panel from the Context stack, or to
 * publish a home-panel message when the stack is empty. It then plays the disappear animation from
 * BaseSubPanel.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class MenuShopController : BaseSubPanel
{
    [Header("UI References")]
    [SerializeField] GameObject[] shopScrollview;
    [SerializeField] Toggle[] tabToggle;
    [SerializeField]GameObject rewardPanel;
    public PanelCharacterItem panelCharacterItem;
    public CharacterShopItem[] characterShopItems;


    /// <summary>
    /// The index addresses parallel arrays: tabToggle[i] controls shopScrollview[i].
    /// </summary>
    public void OnToggleValueChange(int index){
        shopScrollview[index].SetActive(tabToggle[index].isOn);
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        if(Context.isShowTabCharacter){
            tabToggle[1].isOn = true;
            tabToggle[0].isOn = false;
            tabToggle[2].isOn = false;
            
            shopScrollview[0].SetActive(false);
            shopScrollview[1].SetActive(true);
            shopScrollview[2].SetActive(false);
            // The flag is one-shot; clearing it stops later openings from forcing this tab.
            Context.isShowTabCharacter = false;
        }
        // If both flags are set, the coin tab wins because it is applied second.
        if(Context.isShowTabCoin){
            tabToggle[1].isOn = false;
            tabToggle[0].isOn = true;
            tabToggle[2].isOn = false;
            
            shopScrollview[0].SetActive(true);
            shopScrollview[1].SetActive(false);
            shopScrollview[2].SetActive(false);
            Context.isShowTabCoin = false;
        }
    }
    public void OnClickExit(){
        if(panelCharacterItem.isShowCharacter || rewardPanel.activeInHierarchy){
            panelCharacterItem.HideCharacterDetail();
        }
        else{
            // In game, onClosePanel keeps whatever value it already holds.
            if(!Context.isIngame){
                onClosePanel = ()=>{
                    if (Context.CanPopPanel())
                    {
                        PanelEnum nextpanel = Context.PopPanel();
                        Context.PushMessage(nextpanel);
                    }
                    else
                    {
                        MessageBroker.Default.Publish(new MainMenuMessages.HomePanelMessage { });
                    }
                };
            }
            PlayDisAppear();
        }

    }

    bool CanExit(){
        
	    if (panelCharacterItem.detail.panelReward.isActiveAndEnabled) {
		    return false;
	    }
        if(panelCharacterItem.isShowCharacter){
            panelCharacterItem.HideCharacterDetail();
            return false;
        }
        return false;
    }

    public override bool OnPressEscape()
    {
        // Escape is ignored during a transition. Otherwise CanExit returns false on every path, so
        // control reaches OnClickExit and false is reported.
        if (isRuning)
        {
            return false;
        }
        if(CanExit()){
            return true;
        }
        OnClickExit();
        return false;
    }
    /// <summary>
    /// Refreshes each assigned character shop item and skips null slots.
    /// </summary>
    public void UpdateUI(){
        for (int i = 0; i < characterShopItems.Length; i++)
        {
            if(characterShopItems[i] != null)
            characterShopItems[i].UpdateState();
        }
    }

}
