/*
 * Spawns the chosen character at level start and places it at spawnPos or at a saved checkpoint.
 * Start creates the player, raises its health, picks a position, then passes it to LevelManager,
 * the life panel and the ProCamera2D follow targets. ApplyPlayerFromCheckpoint needs player set by
 * Start; it restores gun and health, prunes spawned objects behind the checkpoint and moves the
 * camera and left bound.
 */
using UnityEngine;
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class CharacterApplying : MonoBehaviour {
	public CharacterBehavior[] characters;
	private CharacterBehavior player;
	/// <summary>
	/// Indexed by checkpoint number minus one: saved checkpoint 1 uses element 0.
	/// </summary>
	public CheckAreaController[] checkPoint;
	public int checkPointIndex = 0;
	public Vector3 spawnPos = new Vector3(-6f, 0, 0);
	public GameObject boundLeft;
	public bool isDebug;
	// Use this for initialization
	void Start () {
		int charCurrent = LWDataManager.currentCharacter;
		player = Instantiate<CharacterBehavior>(characters [charCurrent]);
		// The weapon level stored under the key "-1" for this character is added as bonus max
		// health.
		player.BehaviorParameters.MaxHealth += LWDataManager.WeaponLevel(LWDataManager.currentCharacter, "-1");
		player.BehaviorParameters.InitHealth = player.BehaviorParameters.MaxHealth;
		player.Health = player.BehaviorParameters.MaxHealth;
		bool isEndless = LevelManager.Instance.levelConfig.IsEndless;
		if (!isEndless) {
			// With isDebug set, the inspector value of checkPointIndex is kept instead of the
			// saved one; zero or less starts at spawnPos.
			if (!isDebug)
				checkPointIndex = LWDataManager.CurrentCheckpoint (Context.land, Context.level);
			if (checkPointIndex > 0) {
				ApplyPlayerFromCheckpoint ();
			} else {
				player.transform.position = spawnPos;
			}
		} else {
			player.transform.position = spawnPos;
		}

		LevelManager.Instance.SetCharacter (player);

		GUIManager.Instance.panelLife.UpdateLife (player, player.Health);

		ProCamera2D cam = GameObject.FindObjectOfType<ProCamera2D> ();
		cam.AddCameraTarget (player.transform, 1, 1, 0, new Vector2 ());
	}

	public void ApplyPlayerFromCheckpoint(){
		Vector3 checkPos = checkPoint [checkPointIndex - 1].transform.position;
		ObjectSpawnController2[] spawnControllers = FindObjectsOfType<ObjectSpawnController2> ();
		// The height is always set to 12, whatever the checkpoint object's own y.
		checkPos.y = 12;
		player.transform.position = checkPos;
		player.GetComponentInChildren<PlayerCheckPoint> ().savePoint = checkPos;
		player.GetComponent<PlayerBulletStorage> ().SetWeapon (LWDataManager.GetLevelGun());
		// Saved health is capped at the prefab's default max: default 10 with saved 12 gives 10,
		// saved 6 gives 6.
		if (player.defaultBehaviorParameters.MaxHealth >= LWDataManager.GetLevelHealth ()) {
			player.Health = LWDataManager.GetLevelHealth ();
		} else {
			player.Health = player.defaultBehaviorParameters.MaxHealth;
		}
		GUIManager.Instance.panelLife.UpdateLife (player, player.Health);
		for (int i = 0; i < spawnControllers.Length; i++) {
			int indexLast = -1;
			// Scans from the end, deactivating objects at or left of the checkpoint until one
			// ahead is found; with none ahead, all are dropped.
			for (int j = spawnControllers[i].listObjects.Count - 1; j >= 0; j--) {
				if (spawnControllers [i].listObjects [j].transform.position.x > checkPos.x) {
					indexLast = j;
					break;
				} else {
					spawnControllers [i].listObjects [j].gameObject.SetActive (false);
				}
			}
			// Drops the deactivated tail: with 5 entries and index 2 ahead, indices 4 and 3 are
			// deactivated and RemoveRange(3, 2) removes them; with none ahead, indexLast is -1 and
			// the whole list goes. Entries before indexLast stay whatever their x.
			spawnControllers [i].listObjects.RemoveRange (indexLast + 1, spawnControllers [i].listObjects.Count - indexLast - 1);
		}
		Vector3 temp = Camera.main.transform.position;
		temp.x = checkPos.x;
		Camera.main.transform.position = temp;
		boundLeft.transform.position = new Vector3 (checkPos.x, 0, 0);
		// The camera's left boundary goes 2 units left of the checkpoint, applied after 0.1 s of
		// scaled time.
		StartCoroutine (IeApplyBound (checkPos.x - 2));
	}

	IEnumerator IeApplyBound(float pos){
		yield return new WaitForSeconds (.1f);
		ProCamera2DNumericBoundaries camBound = GameObject.FindObjectOfType<ProCamera2DNumericBoundaries> ();
		camBound.LeftBoundary = pos;
		GUIManager.Instance.panelEquip.gameObject.SetActive (true);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
