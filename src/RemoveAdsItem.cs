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

    void Start()
    {
        itemButton = GetComponent<Button>();

        if (!Singleton<InappController>.Instance.IsInitialized())
            Singleton<InappController>.Instance.onInitSuccess += OnInit;
        else
        {
            OnInit();
        }
    }

    public void OnClickBuy()
    {
        Singleton<InappController>.Instance.BuyProduct(ID);
        Singleton<InappController>.Instance.onBuySuccess = OnInit;
    }

    void OnInit()
    {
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
