/*
 * Counts hits landed in quick succession and shows a combo counter once two or more fall within
 * timeOutHit seconds of each other.
 */
using UnityEngine;

public class HitCountController : MonoBehaviour {
	public float timeOutHit;
	int numberHit;
	float timeLastHit;
	public ComboHitText hitCountObject;

	private static HitCountController _instance;
	public static HitCountController Instance{
		get{
			if (_instance == null) {
				_instance = GameObject.FindObjectOfType<HitCountController> ();
			}
			return _instance;
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable(){
		timeLastHit = Time.time;
		numberHit = 0;
	}

	public void GetHit(){
		// With timeOutHit 1, hits at 0.0 and 0.5 s give 2 and show the combo; a further hit at 2.0
		// s resets the count to 1.
		if (Time.time - timeLastHit < timeOutHit) {
			numberHit++;
		} else {
			numberHit = 1;
		}
		timeLastHit = Time.time;

		if (numberHit > 1) {
			hitCountObject.gameObject.SetActive (true);
			hitCountObject.UpdateCombo (numberHit);
		}

	}
}
