/*
 * Ends a land's final stage when a character enters: marks all checkpoints of the current level
 * passed, unlocks the next land and shows a reward panel.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class ObjectEndZone : MonoBehaviour {

	public CharacterItem characterReward;
	public CharacterItem coinReward;
	public int idCharacterReward;
	public int land;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.GetComponent<ICharacterBehavior> () != null) {
			for (int i = 0; i <= 5; i++) {
				LWDataManager.SetPassedCheckpoint (Context.land, Context.level, i, true);
			}
			LWDataManager.SetCurrentCheckpoint (Context.land, Context.level, -1);
			// The next land comes from this object's land field, while the checkpoints above use
			// Context.land and Context.level.
			LWDataManager.SetPassedCheckpoint(land + 1, 0, 0, true);
			LWDataManager.SetPassLevelReal (land + 1, 0, true);
			LWDataManager.SetCurrentProcess (land + 1, 0);
			LWDataManager.SetCurrentSelect (land + 1, 0);

			if(land == 0)
				GameAchievement.isMap3Completed = true;
			
			GUIManager.Instance.panelReward.gameObject.SetActive (true);
			// The character reward is given only if not yet owned; otherwise the coin item is
			// shown and 2000 gold is added.
			if (!LWDataManager.IsOwnedCharacter (characterReward.characterID)) {
				GUIManager.Instance.panelReward.isCharacterReward = true;
				GUIManager.Instance.panelReward.SetData (characterReward);
				LWDataManager.SetOwnedCharacter (characterReward.characterID, true);
			} else {
				GUIManager.Instance.panelReward.isCharacterReward = false;
				GUIManager.Instance.panelReward.SetData (coinReward);
				LWDataManager.AddGolds (2000);
			}
		}
	}
}
