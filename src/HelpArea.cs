using UnityEngine;

public class HelpArea : MonoBehaviour {
	public GameObject helpObj;
	// Use this for initialization
	void Start () {
		 
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Shows the help object once; disabling the collider stops repeat triggers.
	/// </summary>
	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.GetComponent<ICharacterBehavior> () != null) {
			helpObj.gameObject.SetActive (true);
			GetComponent<BoxCollider2D> ().enabled = false;
			Debug.Log ("HELP HERE!");
		}
	}
}
