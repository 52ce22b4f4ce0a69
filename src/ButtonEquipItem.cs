/*
 * Shows one weapon for sale. On purchase it spends gold, gives the weapon to the player stored on
 * PanelEquipWeapon, and then closes that panel.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class ButtonEquipItem : MonoBehaviour {

	public Image imageGun;
	public Text textName,textPrice;
	public GameObject panelNotEnoughMoney;
	public PanelEquipWeapon panelEquip;
	private int price;
	private ShopItem item;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void setData(ShopItem item,float priceConfig){
		this.item = item;
		// The cast truncates: a default price of 99 with priceConfig 1.5 gives 148.5, which is
		// shown and charged as 148.
		price = (int)(item.defaultPrice * priceConfig);
		if (textPrice != null) {
			textPrice.text = price.ToString ();
		}
		textName.text = item.name.Replace ("Bullet", "Gun-");
		imageGun.sprite = item.itemSprite;
	}

	public void EquipWeapon(){
		if (LWDataManager.GetGolds () < price) {
			panelNotEnoughMoney.SetActive (true);
		} else {
			LWDataManager.MinusGolds (price, null);
			GUIManager.Instance.RefreshGolds ();
			// item.ID must be a numeric string, since it is parsed into the weapon index.
			panelEquip.playerBullet.SetWeapon (int.Parse (item.ID));
			panelEquip.Close ();
		}
	}
}
