using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// In-level shop stand. When the player walks in and the shop is not open, the game stops and the
/// shop overlay opens with this stand's items, price factor and what was already bought here; the
/// overlay writes the sold state back to isBought and clears isOpen when it closes.
/// </summary>
public class ShopController : MonoBehaviour
{
    public GUIShopIngame guiShop;
    public ShopItem[] items;
    public float priceFactor = 1f;
    public bool[] isBought = new bool[4];
    public bool isOpen;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (isOpen || collision.GetComponent<ICharacterBehavior>() == null)
        {
            return;
        }
        isOpen = true;
        Time.timeScale = 0;
        GUIManager.Instance.SetPause(true);
        guiShop.currentShop = this;
        guiShop.gameObject.SetActive(true);
        guiShop.SetupData(items, priceFactor, isBought);
    }
}
