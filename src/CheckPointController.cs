/*
 * A checkpoint marker that shows the current character's head sprite. On the first frame its item
 * controller is grounded, it turns on the save text, animator, outline and checkpoint label, and
 * it does this once.
 */
using MoreMountains.CorgiEngine;
using PathologicalGames;
using UnityEngine;

public class CheckPointController : MonoBehaviour {
    public GameObject textSave;
    public _2dxFX_Outline outline;
    public GameObject textCheckpoint;
    public ItemCorgiController corgiController;

    public GameObject head;

    public Sprite[] headSprites;

    private bool isGround;

	// Use this for initialization
	void Start () {
        // headSprites is indexed by LWDataManager.currentCharacter, so it needs an entry for every
        // character index.
        head.GetComponent<SpriteRenderer>().sprite = headSprites[LWDataManager.currentCharacter];
    }
	
	// Update is called once per frame
	void Update () {
		if (!isGround && corgiController.State.IsGrounded) {
            textSave.SetActive(true);
            GetComponent<Animator>().enabled = true;
            outline.enabled = true;
            textCheckpoint.SetActive(true);
            // isGround latches true, so the block never runs again for this object.
            isGround = true;
        }
	}
}
