/*
 * Upgrade sub-panel that ties together the character list, weapon list, info panel and demo panel
 * found in the scene. Enabling it initialises the lists and shows the info panel, and appear and
 * disappear calls are passed on to both lists. Every exit first assigns onClosePanel and then
 * calls PlayDisAppear, routing to the previous stacked panel, the map or the shop.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
public class PanelUpgradeController : BaseSubPanel
{
    PanelCharacterController panelCharacter;
    PanelInfoUpgrade panelInfo;
    PanelWeaponController panelWeapon;
    public PanelDemoController panelDemo;
    void Awake()
    {
        // Each lookup yields null when no active instance exists, and OnEnable would then throw on
        // it.
        panelCharacter = FindObjectOfType<PanelCharacterController>();
        panelInfo = FindObjectOfType<PanelInfoUpgrade>();
        panelWeapon = FindObjectOfType<PanelWeaponController>();
    }
    public override void Start()
    {
        base.Start();
    }

    private void OnEnable()
    {
        panelCharacter.InitInfo();
        panelWeapon.InitInfo();
        panelInfo.ShowInfo();
        panelDemo.gameObject.SetActive(false);

    }
    public override void PlayDisAppear()
    {
        Debug.Log("Disable");
        base.PlayDisAppear();
        panelCharacter.DisableAll();
        panelWeapon.DisableAll();
    }

    public override void OnAppear()
    {
        base.OnAppear();
        panelCharacter.OnAppear();
        panelWeapon.OnAppear();
    }

    public override void Close()
    {
        onClosePanel = delegate
        {
            if (Context.CanPopPanel())
            {
                // Pops the panel pushed before this one and asks Context to show it.
                PanelEnum panelShow = Context.PopPanel();
                Context.PushMessage(panelShow);
            }
            else
            {
                MessageBroker.Default.Publish(new MainMenuMessages.MapPanelMessage());
            }
        };
        PlayDisAppear();
    }
    public void OnClickInapp()
    {
        Context.isShowTabCoin = true;
        // Pushing Upgrade records this panel so a later pop, as in Close, can return here.
        Context.PushPanel(PanelEnum.Upgrade);
        onClosePanel = delegate {
            MessageBroker.Default.Publish(new MainMenuMessages.ShopPanelMessage());
        };
        PlayDisAppear();

    }
    public override bool OnPressEscape()
    {
        // While isRuning is set, escape is left unhandled and nothing closes.
        if (isRuning)
        {
            return false;
        }
        Close();
        return true;
    }
    public void OnDisable()
    {
        panelWeapon.OnDisappear();
        panelCharacter.OnDisappear();
    }
    public void OnClickCharacter()
    {
        Context.Confirm.AddMessageYesNo("Do you want to go to shop to get this character?", o =>
        {
            Context.isShowTabCharacter = true;
            Context.PushPanel(PanelEnum.Upgrade);
            onClosePanel = delegate {
                MessageBroker.Default.Publish(new MainMenuMessages.ShopPanelMessage());
            };
            PlayDisAppear();

        }, null, null, null, "Yes", "No", false);

    }
}
