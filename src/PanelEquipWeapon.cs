/*
 * Mid-game weapon shop. Enabling it pauses time, lists the weapons other than the equipped one,
 * and fills each button with an item and a price multiplier chosen by the current checkpoint.
 * Escape or Close plays the Disappear animation, and Disappear restores time and hides the panel.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using System.Collections.Generic;

public class PanelEquipWeapon : MonoBehaviour {
    public ShopItem[] items;
    public ShopItem[] itemSpecial;
    public float[] priceConfig;
    public ButtonEquipItem[] buttonEquip;
	public PlayerBulletStorage playerBullet;
    List<ShopItem> listShopItem = new List<ShopItem>();
	void OnEnable(){
		Time.timeScale = 0;
		playerBullet = FindObjectOfType<PlayerBulletStorage> ();
		// Characters 2 and 3 replace slot 3 with their own special item.
		if (LWDataManager.currentCharacter == 2) {
			items[3] = itemSpecial[0];
		} else if (LWDataManager.currentCharacter == 3) {
			items[3] = itemSpecial[1];
		}
		listShopItem.Clear ();
		for (int i = 0; i < items.Length; i++) {
			// IDs are compared as strings with the current weapon index, so ID "2" is skipped
			// while weapon 2 is equipped.
			if (!items [i].ID.Equals (playerBullet.currentWeaponIndex.ToString ())) {
				listShopItem.Add (items [i]);
			}
		}
		for (int i = 0; i < buttonEquip.Length; i++) {
			// Button i gets list entry i, and priceConfig is indexed by the current checkpoint.
			buttonEquip [i].setData (listShopItem [i],priceConfig[LWDataManager.CurrentCheckpoint(Context.land,Context.level)]);
		}
    }

    // Use this for initialization
    void Start () {
        
    }

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Close ();
		}
	}

	public void Disappear(){
        Time.timeScale = 1;
        gameObject.SetActive (false);
    }

	public void Close(){
		GetComponent<Animator> ().Play ("Disappear");
	}
}
