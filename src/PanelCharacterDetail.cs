/*
 * Fills the character detail popup from a CharacterItem and handles its two ways to buy. SetData
 * shows the name, prices and skill plus a Spine preview wearing the character's gun skin, and
 * hides the buy buttons when canBuy is false. Buying with coins deducts gold and grants the pack
 * locally through InappController; buying in-app goes to the store and finishes in OnBuySucces.
 * Both paths refresh the shop item, show the reward panel and close the detail.
 */
using Spine.Unity;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class PanelCharacterDetail : MonoBehaviour
{
    public SkeletonGraphic character;
    public Image skillImage;
    public Text textCoin;
    public Text textInApp;
    public Text textName;
    public Text textSkillName;
    public Text textSkillDescription;
    string packID;
    CharacterItem data;
    public PanelCharacterItem panelCharacter;
    public PanelReward panelReward;
    CharacterShopItem shopItem;
    public GameObject buttonCoin;
    public GameObject buttonBuy;

    public void SetData(string PackID, CharacterItem data, CharacterShopItem item, string price, bool canBuy)
    {
        this.data = data;
        shopItem = item;

        character.enabled = false;
        textName.text = data.name;
        buttonCoin.gameObject.SetActive(data.priceCoin > 0);
        textCoin.text = data.priceCoin.ToString();
        textInApp.text = price;
        skillImage.sprite = data.spriteSkill;
        character.skeletonDataAsset = data.dataAsset;

        // The skeleton is cleared, given the new initial skin, then reinitialised with overwrite
        // so the preview rebuilds with the new data asset and gun skin. The graphic stays disabled
        // until this finishes.
        character.Clear();
        character.initialSkinName = data.gunName;
        character.Clear();
        character.Initialize(true);
        character.Update();

        character.enabled = true;

        textSkillName.text = data.skillName;
        textSkillDescription.text = data.skillDescription;

        this.packID = PackID;

        buttonBuy.SetActive(canBuy);

        // The coin button is changed only if it was just shown for a positive coin price, so a
        // pack with no coin price keeps it hidden.
        if (buttonCoin.activeInHierarchy)
        {
            buttonCoin.SetActive(canBuy);
        }
    }

    public void OnClickBuyCoin()
    {
        Context.Confirm.AddMessageYesNo("Are you sure to buy this pack?", ((e) =>
        {
            // The gold check runs inside the Yes callback, so the balance is read when the player
            // confirms.
            if (LWDataManager.GetGolds() >= data.priceCoin)
            {
                LWDataManager.MinusGolds(data.priceCoin);

                MessageBroker.Default.Publish<ShopMessages.CoinMessage>(new ShopMessages.CoinMessage());
                InappController.Instance.OnPurchasePackSuccess(packID);

                shopItem.UpdateState();

                panelReward.SetData(data);
                panelReward.gameObject.SetActive(true);

                panelCharacter.HideCharacterDetail();
            }
            else
            {
                Context.Confirm.AddMessageYes("Are you not enought coin!", null, null, "OK");
            }
        }), null, null, null, "Yes", "No");
    }

    public void OnClickInApp()
    {
        InappController.Instance.BuyProduct(packID);
        // Plain assignment replaces any earlier onBuySuccess handler, so the last panel to start a
        // purchase receives the result.
        InappController.Instance.onBuySuccess = OnBuySucces;
    }

    void OnBuySucces()
    {
        shopItem.UpdateState();

        panelReward.SetData(data);
        panelReward.gameObject.SetActive(true);

        panelCharacter.HideCharacterDetail();
    }
}
