/*
 * Sets up Unity IAP with a fixed product catalogue and turns completed purchases into game
 * rewards. InitInapp registers each pack id and the remove-ads item as non-consumable and each
 * coin id as consumable, all under one shared prefix. It then starts asynchronous initialisation,
 * which OnInitialized or OnInitializeFailed resolves later; isIniting keeps attempts from
 * overlapping. ProcessPurchase sorts each product id by substring into pack, coin or remove-ads
 * handling, then fires onBuySuccess. The public helpers take the short id, add the prefix
 * themselves, and return a fallback until the store is ready.
 */
using MoreMountains.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UniRx;

public class InappController : Singleton<InappController>, IStoreListener
{
    public ItemShopDatabase itemDatabase;

    public delegate void checkItemDelegate();

    /// <summary>
    /// Callers set this with plain assignment just before buying, so only the latest requester is
    /// called. It runs after every ProcessPurchase, whatever the product.
    /// </summary>
    public checkItemDelegate onBuySuccess;

    private MenuShopController menuShopController;

    public delegate void InitSuccess();

    /// <summary>
    /// Listeners add themselves with += and are invoked after each successful initialisation.
    /// </summary>
    public InitSuccess onInitSuccess;

    /// <summary>
    /// Set when initialisation starts and cleared only in OnInitializeFailed, so new attempts start
    /// only after a failed one.
    /// </summary>
    private bool isIniting;

    string[] shipID = {
            "pack0",
            "pack1",
            "pack2",
            "pack3",
            "pack4",
            "remove_ads"
    };

    string[] coins = {
            "coin0",
            "coin1",
            "coin2",
            "coin3",
            "coin4"
    };

    [SerializeField]
    GameObject restoreButton;

    [SerializeField]
    GameObject removeAdsButton;

    /// <summary>
    /// Initialisation starts before the rest of Awake runs. The MenuShopController component may be
    /// absent, which OnPurchasePackSuccess allows for.
    /// </summary>
    protected override void Awake()
    {
        InitInapp();

        restoreButton.SetActive(false);

        menuShopController = this.GetComponent<MenuShopController>();
    }

    /// <summary>
    /// Polls once a second until the store is ready, starting a new attempt whenever the previous
    /// one has failed.
    /// </summary>
    IEnumerator TryInit()
    {
        while (!IsInitialized())
        {
            yield return new WaitForSeconds(1f);

            if (!isIniting)
                InitInapp();
        }
    }

    void InitInapp()
    {
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        var builder = ConfigurationBuilder.Instance(module);
        builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true;

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey
            (Config.inappAndroidKeyHash);

        m_IsGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android && module.androidStore == AndroidStore.GooglePlay;

        int i = 0;

        for (i = 0; i < shipID.Length; i++)
        {
            // The store id and each per-store id are the same prefixed string, so one id serves
            // both the Apple and Google stores.
            builder.AddProduct("com.rocket.supercommander." + shipID[i], ProductType.NonConsumable, new IDs
                {
                    { "com.rocket.supercommander." + shipID[i], AppleAppStore.Name },
                    { "com.rocket.supercommander." + shipID[i], GooglePlay.Name },
                });
        }

        for (int j = 0; j < coins.Length; j++)
        {
            builder.AddProduct("com.rocket.supercommander." + coins[j], ProductType.Consumable, new IDs
                {
                    { "com.rocket.supercommander." + coins[j], AppleAppStore.Name },
                    { "com.rocket.supercommander." + coins[j], GooglePlay.Name },
                });
        }

        // Initialize is asynchronous: the result arrives later in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
        isIniting = true;
    }

    public void OnPurchaseCoinSuccess(string productID)
    {
        // Strips the shared prefix to get the database ID; e.g. the prefix followed by coin2
        // becomes coin2.
        var pID = productID.Replace("com.rocket.supercommander.", string.Empty);

        var pack = itemDatabase.itemDatabase.Where(it => it.ID.Equals(pID)).FirstOrDefault();

        if (pack != null)
        {
            // Each reward value is added as gold, followed by the pack's gold bonus, and a
            // CoinMessage tells listeners to refresh. An ID with no database entry grants nothing.
            for (int i = 0; i < pack.rewards.Length; i++)
            {
                LWDataManager.AddGolds(pack.rewards[i]);
            }

            LWDataManager.AddGolds(pack.goldBonus);

            MessageBroker.Default.Publish<ShopMessages.CoinMessage>(new ShopMessages.CoinMessage());
        }
    }

    public void OnPurchasePackSuccess(string productID)
    {
        var pID = productID.Replace("com.rocket.supercommander.", string.Empty);

        // The owned-pack check keeps a repeated or restored purchase from granting the contents
        // twice. Here the rewards are character indices to mark as owned, and the listed sub-packs
        // are marked owned too.
        if (!LWDataManager.IsOwnedPack(pID))
        {
            var pack = itemDatabase.itemDatabase.Where(it => it.ID.Equals(pID)).FirstOrDefault();

            if (pack != null)
            {
                for (int i = 0; i < pack.rewards.Length; i++)
                {
                    LWDataManager.SetOwnedCharacter(pack.rewards[i], true);
                }

                for (int k = 0; k < pack.packs.Length; k++)
                {
                    LWDataManager.SetOwnedPack(pack.packs[k], true);
                }

                LWDataManager.AddGolds(pack.goldBonus);

                MessageBroker.Default.Publish<ShopMessages.CoinMessage>(new ShopMessages.CoinMessage());
            }

            // The pack itself is marked owned even when no database entry matches its ID.
            LWDataManager.SetOwnedPack(pID, true);
        }

        if (menuShopController != null)
            menuShopController.UpdateUI();
    }

    public void OnPurchaseCoinFailed(Product p, PurchaseFailureReason reason)
    {
        Debug.Log("aaa" + p.metadata.localizedPriceString);
    }

    public void OnPurchaseShipFailed(Product p, PurchaseFailureReason reason)
    {
        Debug.Log("aaa" + p.metadata.localizedPriceString);
    }


    public void InitFailed()
    {
        Context.Confirm.AddMessageYes("Please check your network connection !", null, null, "OK");
    }

    ////////////////////////////////////////////////////////////////////////////////

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Both the controller and the Apple extension must be set before IsInitialized reports
        // true.
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        // Deferred purchases are only logged, through OnDeferred.
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        if (onInitSuccess != null)
            onInitSuccess();
    }

    /// <summary>
    /// Unity IAP calls this for each completed purchase, including ones replayed by a restore.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);

        m_LastTransationID = e.purchasedProduct.transactionID;
        m_LastReceipt = e.purchasedProduct.receipt;

        m_PurchaseInProgress = false;

        // Routing uses Contains on the full id, checked in this order: pack, then coin, then
        // remove_ads. The shared prefix contains none of these words, so the short id decides;
        // e.g. the prefixed pack3 goes to OnPurchasePackSuccess.
        if (e.purchasedProduct.definition.id.Contains("pack"))
        {
            OnPurchasePackSuccess(e.purchasedProduct.definition.id);
        }
        else if (e.purchasedProduct.definition.id.Contains("coin"))
        {
            OnPurchaseCoinSuccess(e.purchasedProduct.definition.id);
        }
        else if (e.purchasedProduct.definition.id.Contains("remove_ads"))
        {
            DataManager.SetRemoveAds(true);
        }

        if (onBuySuccess != null)
            onBuySuccess();

        // Complete tells the store the purchase is fully handled, so it is not delivered again as
        // pending.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);

        m_PurchaseInProgress = false;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");

        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }

        // Clearing the flag lets the next BuyProduct, RestorePurchases or TryInit call start a new
        // attempt.
        isIniting = false;
    }

    void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    ////////////////////////////////////////////////////////////////////////////////

    IStoreController m_Controller;
    IAppleExtensions m_AppleExtensions;
    bool m_IsGooglePlayStoreSelected;

    string m_LastTransationID;
    string m_LastReceipt;
    bool m_IsLoggedIn;
    bool m_PurchaseInProgress;

    Selectable m_InteractableSelectable;

    public bool IsInitialized()
    {
        return m_Controller != null && m_AppleExtensions != null;
    }

    public void BuyProduct(string productId)
    {
        BuyProductID("com.rocket.supercommander." + productId);
    }

    /// <summary>
    /// Every failure branch hides the waiting indicator, so callers are expected to show it before
    /// buying; when a purchase is started, this method leaves it shown.
    /// </summary>
    void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = m_Controller.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_Controller.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    Context.Waiting.HideWaiting();
                }
            }
            else
            {
                // An uninitialised store triggers a new initialisation attempt, but this purchase
                // is not retried; the user is asked to try again later.
                if (!isIniting)
                    InitInapp();

                Debug.Log("BuyProductID FAIL. Not initialized.");
                Context.Confirm.AddMessageYes("Please check your internet connection then try again later!", null, null, "OK");
                Context.Waiting.HideWaiting();
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            Context.Waiting.HideWaiting();
        }
        finally
        {

        }
    }

    public bool IsAvaiable(string productID)
    {
        if (IsInitialized())
        {
            // Any product that is missing or not available, and any call before initialisation,
            // gives false.
            Product product = m_Controller.products.WithID("com.rocket.supercommander." + productID);

            if (product != null && product.availableToPurchase)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    /// <summary>
    /// On Apple platforms, restoring replays earlier purchases through ProcessPurchase; on other
    /// platforms it only logs.
    /// </summary>
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            if (!isIniting)
                InitInapp();
            // ... report the situation and stop restoring.
            Debug.Log("RestorePurchases FAIL. Not initialized.");

            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.

            IAppleExtensions apple = m_AppleExtensions;

            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public bool IsOwned(string id)
    {
        // hasReceipt reflects the store's local receipt; the method also returns false before
        // initialisation or for an unknown id.
        if (IsInitialized() && m_Controller.products.WithID("com.rocket.supercommander." + id) != null)
        {
            return m_Controller.products.WithID("com.rocket.supercommander." + id).hasReceipt;
        }
        return false;
    }

    public string GetPrice(string id)
    {
        if (IsInitialized() && m_Controller.products.WithID("com.rocket.supercommander." + id) != null)
        {
            return m_Controller.products.WithID("com.rocket.supercommander." + id).metadata.localizedPriceString;
        }
        // '?' stands in for the price until the store is ready, and also when the id is unknown.
        return "?";
    }

    /// <summary>
    /// Takes the short ID with no prefix and returns the first reward value as text, or '?' when
    /// the pack is missing or has no rewards.
    /// </summary>
    public string GetGoldReward(string id)
    {
        var pack = itemDatabase.itemDatabase.Where(it => it.ID.Equals(id)).FirstOrDefault();

        if (pack != null)
        {
            if (pack.rewards.Length > 0)
                return pack.rewards[0].ToString();
        }

        return "?";
    }
}
