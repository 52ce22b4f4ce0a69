using UnityEngine;

public class PanelChangeWeapon : MonoBehaviour {

	private PlayerBulletStorage playerWeapon;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ChangeWeapon(int index){
		// The bullet storage is looked up on first use and then cached.
		if (playerWeapon == null) {
			playerWeapon = FindObjectOfType<PlayerBulletStorage> ();
		}
		playerWeapon.ChangeWeapon (index);
	}
}
