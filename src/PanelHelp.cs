using UnityEngine;

public class PanelHelp : MonoBehaviour {

    public GameObject canvas;
    public Animator animator;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Disable()
    {
        canvas.SetActive(false);
    }

    public void Close()
    {
        if (animator != null)
        {
            // Rebind resets the animator so Disappear plays from its start, even after an earlier
            // close.
            animator.Rebind();
            animator.Play("Disappear");
        }
    }
}
