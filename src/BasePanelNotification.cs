using UnityEngine;

/// <summary>
/// Base panel that hides itself, for example from a button or animation.
/// </summary>
public class BasePanelNotification : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Disable()
    {
        this.gameObject.SetActive(false);
    }
}
