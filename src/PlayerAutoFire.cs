/*
 * Toggles a persisted auto-fire setting and shows buttonAuto only while it is on.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;

public class PlayerAutoFire : MonoBehaviour {
	public Image buttonAuto;
	int autoFire;
	// Use this for initialization
	void Start () {
		autoFire = PlayerPrefs.GetInt ("AutoFire", 0);
		buttonAuto.gameObject.SetActive (autoFire == 1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ChangeAuto(){
		autoFire = autoFire == 0 ? 1 : 0;
		PlayerPrefs.SetInt ("AutoFire", autoFire);
		// Turning it off stops any shooting in progress through InputManager.
		if (autoFire == 0) {
			InputManager.Instance.ShootStop ();
		}
		buttonAuto.gameObject.SetActive (autoFire == 1);
	}
}
