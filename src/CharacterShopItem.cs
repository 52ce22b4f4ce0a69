/*
 * Shows one character pack in the shop and keeps its button and price label in step with what the
 * player owns. Start refreshes the item at once if the in-app store is ready, or subscribes
 * UpdateState to the store's init event, which OnDestroy later removes. A click either asks to
 * confirm buying the pack outright, when no character data is set, or opens the detail panel with
 * the price and the current canBuy flag. UpdateState picks one of three states: owned, not
 * available because a pack listed inside this one is owned, or on sale.
 */
using System.Linq;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class CharacterShopItem : MonoBehaviour {
    [SerializeField]
    Button itemButton;
    [SerializeField]
    Text priceText;
    [SerializeField]
    string PackID;
    [SerializeField]
    CharacterItem data;
    [SerializeField]
    PanelCharacterItem panelCharacterItem;
    [SerializeField]
    Text characterName;
    /// <summary>
    /// Cleared by UpdateState in the owned and not-available states and passed to the detail panel
    /// on each click.
    /// </summary>
    bool canBuy = true;
    InappController inappController;

    void Start () {
        itemButton = GetComponent<Button>();
        inappController = Singleton<InappController>.Instance;
        if (!Singleton<InappController>.Instance.IsInitialized())
        {
            Singleton<InappController>.Instance.onInitSuccess += UpdateState;
        }
        else
        {
            UpdateState();
        }

        if (data != null)
        {
            characterName.text = data.name;
        }
    }

    void OnDestroy()
    {
        // Unhooked even when the store goes with the scene (hence no Unity null test), so a
        // store that finishes initialising later never updates a destroyed item.
        if (!ReferenceEquals(inappController, null))
            inappController.onInitSuccess -= UpdateState;
    }

    public void OnClickBuyCharacter()
    {
        if (data == null)
        {
            Context.Confirm.AddMessageYesNo("Are you sure to buy this pack?", delegate(object e)
            {
                Singleton<InappController>.Instance.BuyProduct(PackID);
                // Replaces, rather than adds to, the store's purchase callback, so only this item
                // is refreshed after the purchase.
                Singleton<InappController>.Instance.onBuySuccess = UpdateState;
            },null,null,null,"Yes","No");
        }
        else
        {
            panelCharacterItem.ShowCharacterDetail(PackID,data,this, Singleton<InappController>.Instance.GetPrice(PackID), canBuy);
        }
    }

    public void UpdateState()
    {
        // A pack counts as owned if either the store or the local save reports it.
        if (Singleton<InappController>.Instance.IsOwned(PackID) || LWDataManager.IsOwnedPack(PackID))
        {
            // Without character data there is nothing else to show, so the button is turned off;
            // with data it stays on so the detail panel still opens, with canBuy false.
            if (data == null)
            {
                itemButton.interactable = false;
            }
            else
            {
                itemButton.interactable = true;
            }
            canBuy = false;
            priceText.text = "owned";
        }else if (IsOwnOne(PackID))
        {
            if (data == null)
            {
                itemButton.interactable = false;
            }
            else
            {
                itemButton.interactable = true;
            }
            priceText.text = "not available";
            canBuy = false;
        }
        else
        {
            priceText.text = Singleton<InappController>.Instance.GetPrice(PackID);
            canBuy = true;
        }
    }

    bool IsOwnOne(string pack)
    {
        // Finds the database entry whose ID matches PackID and checks the packs it contains; e.g.
        // an entry listing packs A and B with B saved as owned makes this item "not available".
        ItemShop find =  Singleton<InappController>.Instance.itemDatabase.itemDatabase.Where(pk => pk.ID.Equals(PackID)).FirstOrDefault();

        // A pack missing from the database is never blocked.
        if (find == null) return false;
        if (find.packs.Length > 0)
        {
            for (int i = 0; i < find.packs.Length; i++)
            {
                if (LWDataManager.IsOwnedPack(find.packs[i]))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
