/*
 * Finishes a level when a character enters the trigger: clears the current checkpoint, unlocks the
 * next level or the next land's first level, records map achievements for land 0, and returns to
 * the main menu.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class EnterPoint : MonoBehaviour {
	public string sceneName;
	public int land;
	public int level;
	void Start () {
	
	}
	void Update () {
	
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.GetComponent<ICharacterBehavior> () != null) {
			Context.isShowLevel = true;
			Context.isShowUpgrade = false;
			LWDataManager.SetCurrentCheckpoint (land, level, -1);
			// Levels 0 and 1 unlock level + 1 of the same land; any higher level unlocks level 0
			// of land + 1, so land 0 level 2 opens land 1 level 0.
			if (level < 2) {
				for (int i = 0; i <= 5; i++) {
					LWDataManager.SetPassedCheckpoint (land, level, i, true);
				}
				LWDataManager.SetPassedCheckpoint(land, level + 1, 0, true);
				LWDataManager.SetPassLevelReal (land, level + 1, true);
				LWDataManager.SetCurrentProcess (land, level + 1);
				LWDataManager.SetCurrentSelect (land, level + 1);

				if(land == 0){
					if (level == 0) {
						GameAchievement.isMap1Completed = true;
					} else if(level == 1)
						GameAchievement.isMap2Completed = true;
				}
			} else {
				LWDataManager.SetPassedCheckpoint(land + 1, 0, 0, true);
				LWDataManager.SetPassLevelReal (land + 1, 0, true);
				LWDataManager.SetCurrentProcess (land + 1, 0);
				LWDataManager.SetCurrentSelect (land + 1, 0);

				if(land == 0)
					GameAchievement.isMap3Completed = true;
			}
			LevelManager.Instance.GotoLevel ("Contra_MainMenu");
		}
	}
}
