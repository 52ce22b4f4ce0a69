/*
 * Marks a level checkpoint when a character enters the trigger. It spawns the checkpoint prefab,
 * disables the trigger so it fires once, and saves progress. Saving records every checkpoint up to
 * this index as passed, stores this one as current, and keeps the player's health and weapon
 * index. Analytics logs only the first pass.
 */
using UnityEngine;

using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class CheckAreaController : MonoBehaviour 
{
	public GameObject checkPointPrefab;
	public int CheckpointIndex = 0;

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.GetComponent<ICharacterBehavior>() != null)
		{
			var checkpoint = Instantiate(checkPointPrefab);
			Vector3 position = this.transform.position;
			// The marker sits six units above the camera's height, at this area's x.
			position.y = Camera.main.transform.position.y + 6;
			checkpoint.transform.position = position;
			this.GetComponent<BoxCollider2D>().enabled = false;
			// The passed check is read before the save marks this checkpoint passed.
			bool firstPass = !LWDataManager.PassedCheckpoint(Context.land, Context.level, CheckpointIndex);
			SaveData();
			Debug.Log("CHECKPOINT HERE!");

			if(firstPass) 
			{
				Analytics.LogEndGameWin(string.Format(
					"LAND_{0}_LEVEL_{1}_CHECKPOINT_{2}", 
					Context.land, Context.level, CheckpointIndex));
			}
		}
	}

	private void SaveData()
	{	
		// Index 2 marks 0, 1 and 2, so skipped checkpoints also count as passed.
		for(int i = 0; i <= CheckpointIndex; i++)
		{
			LWDataManager.SetPassedCheckpoint(Context.land, Context.level, i, true);
		}

		LWDataManager.SetCurrentCheckpoint(Context.land, Context.level, CheckpointIndex);

		var player = (CharacterBehavior)GameManager.Instance.Player;
		if(player != null)
		{
			int healthPoint = player.Health;
			int gunIndex = player.GetComponent<PlayerBulletStorage>().currentWeaponIndex;
			LWDataManager.SetLevelHealth(healthPoint);
			LWDataManager.SetLevelGun(gunIndex);
		}
	}
}
