/*
 * Shows the remove-ads price button and marks it owned once bought. Start refreshes it right away
 * if the store is ready and otherwise subscribes to onInitSuccess, which OnDestroy removes.
 * Clicking starts the store purchase and sets OnInit as the success callback, so the button
 * refreshes after buying.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class RemoveAdsItem : MonoBehaviour
{
    [SerializeField]
    string ID;

    [SerializeField]
    Text priceText;

    Button itemButton;
    InappController inappController;

    void Start()
    {
        itemButton = GetComponent<Button>();
        inappController = Singleton<InappController>.Instance;

        if (!Singleton<InappController>.Instance.IsInitialized())
            Singleton<InappController>.Instance.onInitSuccess += OnInit;
        else
        {
            OnInit();
        }
    }

    void OnDestroy()
    {
        // Unhooked even when the store goes with the scene (hence no Unity null test), so a
        // store that finishes initialising later never updates a destroyed item.
        if (!ReferenceEquals(inappController, null))
            inappController.onInitSuccess -= OnInit;
    }

    public void OnClickBuy()
    {
        Singleton<InappController>.Instance.BuyProduct(ID);
        // This replaces any other onBuySuccess handler, so whichever item bought last is the one
        // refreshed.
        Singleton<InappController>.Instance.onBuySuccess = OnInit;
    }

    void OnInit()
    {
        // Either a store receipt or the saved remove-ads flag counts as owned, which disables the
        // button.
        if (Singleton<InappController>.Instance.IsOwned(ID) || DataManager.ISRemoveAds())
        {
            itemButton.interactable = false;
            priceText.text = "owned";
        }
        else
        {
            priceText.text = Singleton<InappController>.Instance.GetPrice(ID);
            itemButton.interactable = true;
        }
    }
}
