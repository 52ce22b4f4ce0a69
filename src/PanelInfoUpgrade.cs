/*
 * Shows the selected gun's name, description rows, icon and upgrade price, and carries out the
 * upgrade purchase. ChangeInfo stores the gun's index and ID and fills the rows. It then calls
 * ReloadPrice, which sets the price label and colours the rows by level. OnclickUpgrade spends
 * gold, raises the stored level and publishes an UpgradeMessage with the stored index so the
 * weapon list can refresh. The upgrade button stays disabled until ReloadPrice runs again with a
 * positive price.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;
using UniRx;
using MoreMountains.Tools;

public class PanelInfoUpgrade : MonoBehaviour
{
    public Image iconGun;
    public GameObject panelDetail;
    [SerializeField]
    Text gunNameText;
    [SerializeField]
    Button upgradeButton;
    [SerializeField]
    Text upgradePriceText;
    [SerializeField]
    Image iconDemoImage;
    public GameObject panelDemo;
    [SerializeField]
    Text[] infoText;

    string gunID;
    int index;
    int price;
    [SerializeField]
    Color gray;
    public AudioClip soundUpgrade;

    /// <summary>
    /// ShowInfo reveals the same three elements.
    /// </summary>
    private void OnEnable()
    {
        panelDetail.SetActive(false);
        upgradeButton.gameObject.SetActive(false);
        iconGun.gameObject.SetActive(false);
    }

    public void ShowInfo()
    {
        panelDetail.SetActive(true);
        upgradeButton.gameObject.SetActive(true);
        iconGun.gameObject.SetActive(true);
    }
    public void ChangeInfo(int index, string gunID, string gunName, int level, string[] detail, int price, Sprite iconDemo)
    {
        this.index = index;
        this.gunID = gunID;
        if (GetComponent<Animator>() != null)
        {
            GetComponent<Animator>().Rebind();
            GetComponent<Animator>().Play("InfoChange");
        }
        else
        {
            ShowInfo();
        }

        for (int i = 0; i < infoText.Length; i++)
        {
            // Rows without a matching non-empty description entry are hidden through their parent
            // object.
            if (i >= detail.Length || i >= infoText.Length || (i < detail.Length && string.IsNullOrEmpty(detail[i])))
            {
                infoText[i].gameObject.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                // ReloadPrice below recolours every row, so its rule sets the final colour.
                if (level < i)
                {
                    infoText[i].color = gray;
                }
                infoText[i].text = detail[i];
                infoText[i].gameObject.transform.parent.gameObject.SetActive(true);
            }
        }
        ReloadPrice(price, level);
        gunNameText.text = gunName;
        if (iconDemo != null)
        {
            iconDemoImage.sprite = iconDemo;
        }
    }
    public void ReloadPrice(int price, int level)
    {
        this.price = price;
        // A zero or negative price shows MAX and blocks the button; PanelWeaponController passes
        // -1 when no next level exists.
        if (price > 0)
        {           
            upgradePriceText.text = price.ToString();
            upgradeButton.interactable = true;
        }
        else
        {         
            upgradePriceText.text = "MAX";
            upgradeButton.interactable = false;
        }
        for (int i = 0; i < infoText.Length; i++)
        {
            // Rows below the current level are white and the rest gray: level 2 whitens rows 0 and
            // 1.
            if (level > i)
            {
                infoText[i].color = Color.white;
            }
            else
            {
                infoText[i].color = gray;
            }
        }
    }
    public void DisableAll()
    {
        panelDetail.SetActive(false);
        upgradeButton.gameObject.SetActive(false);
        iconGun.gameObject.SetActive(false);
    }
    public void ShowDemo()
    {
        // gunID must be a numeric string, or int.Parse throws.
        if (int.Parse(gunID) >= 0)
        {
            panelDemo.SetActive(true);
        }
    }

    public void OnclickUpgrade()
    {
        if (LWDataManager.GetGolds() >= price)
        {
            int indexCharacter = LWDataManager.currentCharacter;
            int oldLevel = LWDataManager.WeaponLevel(indexCharacter, gunID);
            // Caps the stored level at 3; at level 3 nothing is spent.
            if (oldLevel + 1 < 4)
            {
                LWDataManager.MinusGolds(price, null);
                MessageBroker.Default.Publish<ShopMessages.CoinMessage>(new ShopMessages.CoinMessage());
                LWDataManager.SetWeaponLevel(indexCharacter, gunID, oldLevel + 1);

                // The button is enabled again only when an UpgradeMessage handler reloads a
                // positive price.
                upgradeButton.interactable = false;
                MessageBroker.Default.Publish(new MainMenuMessages.UpgradeMessage { index = this.index });
                PersistentSingleton<SoundManager>.Instance.PlayOneShot(soundUpgrade, 1f);
            }
        }
        else
        {
            // Gold short of the price only shows a notice; nothing else changes.
            Context.Confirm.AddMessageYes("You have not enough coins!", null, null, "OK");
        }
    }
}
