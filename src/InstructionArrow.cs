/*
 * Bobs the object up and down around its starting height within range.
 */
using UnityEngine;

public class InstructionArrow : MonoBehaviour {
	public float speed;
	public float range;
	float originHeight;
	int direction = 1;
	// Use this for initialization
	void Awake () {
		originHeight = transform.position.y;
	}
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Mathf.Abs(transform.position.y - originHeight) <= range) {
			transform.position = transform.position + Vector3.up * direction * speed * Time.deltaTime;
		} else {
			direction = - direction;
			Vector3 temp = transform.position;
			// After reversing, it snaps to 95 percent of range on the side it overshot, so the
			// next frame is inside the band again.
			temp.y = originHeight - range * direction * 0.95f;
			transform.position = temp;
		}
	}
}
