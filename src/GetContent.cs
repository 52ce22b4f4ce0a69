using UnityEngine;

public class GetContent : MonoBehaviour {

	public RectTransform buttonLeft,buttonRight,buttonJump,buttonFire;
	public Vector3[] position;

	// Use this for initialization
	void Start () {
		// Records the four control buttons' starting local positions, in the order left, right,
		// jump, fire.
		position = new Vector3[4];
		position [0] = buttonLeft.localPosition;
		position [1] = buttonRight.localPosition;
		position [2] = buttonJump.localPosition;
		position [3] = buttonFire.localPosition;
	}

	// Update is called once per frame
	void Update () {
		
	}
}
