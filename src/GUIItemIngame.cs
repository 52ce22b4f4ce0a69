/*
 * Drives one slot of the in-game shop. SetupData fills the slot from a ShopItem, showing the
 * default price times priceConfig, and turns the buy button off when a life item meets full health
 * or a gun item matches the equipped weapon. Buy checks and charges gold, then Sold marks the slot
 * sold, greys out every slot of the same item type, writes the sold flags back to the shop, and
 * applies the item: one health point for LIFE, otherwise a weapon switch by the item's ID. Reset
 * restores the slot's look before it is set up again.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class GUIItemIngame : MonoBehaviour
{
    public ShopItem itemData;
    public Image itemSprite;
    public Image deco;

    public GameObject soldOutIcon;

    public Button buttonBuy;
    public Text textPrice;
    public Text textName;

    /// <summary>
    /// Price multiplier from SetupData, applied to defaultPrice both in the label and in Buy.
    /// </summary>
    private float priceConfig;

    public bool isSold;
    public bool isDisable;

    private GUIShopIngame guiShop;
    private CharacterBehavior player;
    private PlayerBulletStorage bulletController;

    private void Awake()
    {
        // Looked up once; GameManager.Instance.Player must already exist when this Awake runs.
        guiShop = FindObjectOfType<GUIShopIngame>();
        player = (CharacterBehavior) GameManager.Instance.Player;
        bulletController = FindObjectOfType<PlayerBulletStorage>();
    }

    public void Reset()
    {
        isSold = false;
        isDisable = false;
        soldOutIcon.SetActive(false);

        buttonBuy.interactable = true;
        deco.GetComponent<_2dxFX_GrayScale>().enabled = false;
        itemSprite.GetComponent<_2dxFX_GrayScale>().enabled = false;

        GetComponent<Animator>().enabled = true;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetupData(ShopItem data, float priceConfig = 1)
    {
        itemData = data;
        this.priceConfig = priceConfig;
        itemSprite.sprite = itemData.itemSprite;
        // Example: a default price of 25 with a priceConfig of 1.5 gives 37.5, shown as "37".
        textPrice.text = "" + (int)(data.defaultPrice * priceConfig);
        textName.text = data.name;

        isSold = false;
        if (itemData.type == ItemType.LIFE)
        {
            // Only disables; turning the button back on is left to Reset, which the shop calls
            // before SetupData.
            if (player.Health == player.BehaviorParameters.MaxHealth)
            {
                buttonBuy.interactable = false;
            }
        }

        if (itemData.type == ItemType.GUN)
        {
            // A gun item's ID is parsed as a weapon index, so it must be numeric or int.Parse
            // throws.
            if (bulletController.currentWeaponIndex == int.Parse(itemData.ID))
            {
                buttonBuy.interactable = false;
            }
        }
    }

    public void Buy()
    {
        if (LWDataManager.GetGolds() >= (int)(itemData.defaultPrice * priceConfig))
        {
            // The shown price, the check and the charge are the product truncated to an int, e.g.
            // 99.9 is shown, checked and charged as 99.
            LWDataManager.MinusGolds((int)(itemData.defaultPrice * priceConfig));
            GUIManager.Instance.RefreshGolds();
            Sold();
        }
        else
        {
            // Nothing is charged in this case.
            guiShop.panelNotEnoughMoney.gameObject.SetActive(true);
        }
    }

    public void Sold()
    {
        soldOutIcon.SetActive(true);
        isSold = true;
        isDisable = true;
        // Greys out this slot too, since it matches its own type.
        DisableItemInType();

        // Runs after isSold is set, because UpdateBought copies each slot's isSold.
        guiShop.UpdateBought();

        if (itemData.type == ItemType.LIFE)
        {
            player.Health++;
            GUIManager.Instance.panelLife.UpdateLife(player, player.Health);
        }
        else
        {
            bulletController.ChangeWeapon(int.Parse(itemData.ID));
        }
    }

    public void DisableIcon()
    {
        deco.GetComponent<_2dxFX_GrayScale>().enabled = true;
        itemSprite.GetComponent<_2dxFX_GrayScale>().enabled = true;

        GetComponent<Animator>().enabled = false;
        buttonBuy.interactable = false;
        isDisable = true;
    }

    public void DisableItemInType()
    {
        // Searches every active GUIItemIngame in the scene, not only the shop's itemShop array.
        var itemShop = FindObjectsOfType<GUIItemIngame>();
        for (int i = 0; i < itemShop.Length; i++)
        {
            if (itemShop[i].itemData.type == itemData.type)
            {
                itemShop[i].DisableIcon();
            }
        }
    }
}
