using UnityEngine;

public class PlayerCamera : MonoBehaviour {
	public Camera camFollow;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Copies position and size every frame so the follow camera matches this camera.
		camFollow.transform.position = this.transform.position;
		camFollow.orthographicSize = GetComponent<Camera>().orthographicSize;
	}
}
