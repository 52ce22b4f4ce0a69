/*
 * Shows a coin bonus and, on Claim, adds it to saved gold, then hides itself through an animator's
 * "Disappear" state or at once without one.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class PanelBonus : MonoBehaviour
{
    public int coinBonus;
    public Text textCoin;
    // Use this for initialization
    void Start ()
	{
		
	}

    void OnEnable()
    {
        textCoin.text = "You got <color=yellow>" + coinBonus + "</color>";
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Claim()
    {
        // Example: 120 saved gold and a coinBonus of 50 store 170.
        LWDataManager.SetGolds(LWDataManager.GetGolds() + coinBonus);


        if (GetComponent<Animator>() != null)
        {
            GetComponent<Animator>().Play("Disappear");
        }
        else
        {
            this.gameObject.SetActive(false);
        }
       
    }

    public void Disappear()
    {
        this.gameObject.SetActive(false);
    }
}
