using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coin bundle entry; the gold amount comes from the store, and the price is filled in once the
/// store is initialised.
/// </summary>
public class CoinShopItem : MonoBehaviour
{
    [SerializeField] private string ID;
    [SerializeField] private Text goldText;
    [SerializeField] private Text priceText;
    private InappController inappController;

    // Use this for initialization
    void Start() {
        inappController = Singleton<InappController>.Instance;
        goldText.text = Singleton<InappController>.Instance.GetGoldReward(ID) + "\nCoins";
        if (!Singleton<InappController>.Instance.IsInitialized())
        {
            Singleton<InappController>.Instance.onInitSuccess += OnInit;
        }
        else
        {
            OnInit();
        }
    }

    private void OnDestroy()
    {
        // Unhooked even when the store goes with the scene (hence no Unity null test), so a
        // store that finishes initialising later never updates a destroyed item.
        if (!ReferenceEquals(inappController, null))
            inappController.onInitSuccess -= OnInit;
    }

    public void OnClickBuyCoin()
    {
        Singleton<InappController>.Instance.BuyProduct(ID);
        // Clears the success callback so a character item's earlier handler does not run after a
        // coin purchase.
        Singleton<InappController>.Instance.onBuySuccess = null;
    }

    private void OnInit()
    {
        priceText.text = Singleton<InappController>.Instance.GetPrice(ID);
    }
}
