/*
 * Holds the player's weapon set and switches CharacterShoot between them. Keys 1 to 5 pick weapons
 * 0 to 4 and keypad plus and minus change weapon level, each spawning a floating text one unit
 * above the player. Switching also sets the Spine skin named gun plus the index, so each weapon
 * needs a matching skin.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using Spine.Unity;

[RequireComponent(typeof(CharacterShoot))]
public class PlayerBulletStorage : MonoBehaviour {
	public Weapon[] weapons;
	public int currentWeaponIndex;
	public CharacterShoot characterShoot;
	public GameObject textChangeWeapon;
	public SkeletonAnimator skeletonAnimator;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Alpha1)) {
			ChangeWeapon (0);
		}
		if (Input.GetKeyDown (KeyCode.Alpha2)) {
			ChangeWeapon (1);
		}
		if (Input.GetKeyDown (KeyCode.Alpha3)) {
			ChangeWeapon (2);
		}
		if (Input.GetKeyDown (KeyCode.Alpha4)) {
			ChangeWeapon (3);
		}
		if (Input.GetKeyDown (KeyCode.Alpha5)) {
			ChangeWeapon (4);
		}
		if (Input.GetKeyDown (KeyCode.KeypadMinus)) {
			characterShoot.ChangeLevelWeapon (-1);
			GameObject weaponText = GameObject.Instantiate (textChangeWeapon);
			weaponText.transform.position = this.transform.position + new Vector3 (0, 1, 0);
			weaponText.GetComponent<TextMesh> ().text = "LEvEL DOWN";

		}
		if (Input.GetKeyDown (KeyCode.KeypadPlus)) {
			characterShoot.ChangeLevelWeapon (1);
			GameObject weaponText = GameObject.Instantiate (textChangeWeapon);
			weaponText.transform.position = this.transform.position + new Vector3 (0, 1, 0);
			weaponText.GetComponent<TextMesh> ().text = "LEvEL UP";

		}
	}

	public void ChangeWeapon(int indexWeapon){
		// Indexes at or above weapons.Length are ignored, so key 5 does nothing with four weapons.
		if (indexWeapon < weapons.Length) {
			characterShoot.ChangeWeapon (weapons [indexWeapon]);
			characterShoot.InitialWeapon = weapons[indexWeapon];
			GameObject weaponText = GameObject.Instantiate (textChangeWeapon);
			weaponText.transform.position = this.transform.position + new Vector3 (0, 1, 0);
			weaponText.GetComponent<TextMesh> ().text = "New Weapon";

			currentWeaponIndex = indexWeapon;

			skeletonAnimator.skeleton.SetSkin ("gun" + indexWeapon);

			// The saved level for this weapon is read with its index as a string key and only
			// logged.
			int weaponLevel = LWDataManager.WeaponLevel (LWDataManager.currentCharacter, indexWeapon + string.Empty);
			Debug.Log ("Weapon Level: " + weaponLevel);
		}
	}

	/// <summary>
	/// Needs at least one weapon; returns to weapon 0 without the floating text.
	/// </summary>
	public void ResetWeapon(){
		characterShoot.ChangeWeapon (weapons [0]);
		characterShoot.InitialWeapon = weapons[0];
		currentWeaponIndex = 0;
		skeletonAnimator.skeleton.SetSkin ("gun" + 0);

	}

	/// <summary>
	/// Same switch as ChangeWeapon but silent; CharacterApplying uses it to restore the saved gun
	/// at a checkpoint.
	/// </summary>
	public void SetWeapon(int indexWeapon){
		if (indexWeapon < weapons.Length) {
			characterShoot.ChangeWeapon (weapons [indexWeapon]);
			characterShoot.InitialWeapon = weapons[indexWeapon];
			currentWeaponIndex = indexWeapon;

			skeletonAnimator.skeleton.SetSkin ("gun" + indexWeapon);
		}
	}
}
