/*
 * Splash menu helpers. The Show methods bring one element to the front. ShowButton runs a short
 * pop on the menu buttons, growing them and tilting the play icon, then settling them back and
 * handing them to their Animators.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class SplashController : MonoBehaviour {

	public Image imageTitle;
    public GameObject buttonPlay;
    public GameObject buttonLeaderboard;
    public GameObject buttonAchievement;
    public GameObject buttonShop;
    public GameObject buttonSound;
    public GameObject buttonRate;
    public GameObject buttonCredits;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// SetAsLastSibling moves the element to the end of its parent's children, so in a UI canvas it
    /// draws above its siblings.
    /// </summary>
    public void ShowTitle() {
        imageTitle.transform.SetAsLastSibling();
    }

    public void ShowShop()
    {
        buttonShop.transform.SetAsLastSibling();
    }

    public void ShowLeaderBoard()
    {
        buttonLeaderboard.transform.SetAsLastSibling();
    }

    public void ShowAchievement()
    {
        buttonAchievement.transform.SetAsLastSibling();
    }

    public void ShowButton()
    {
        StartCoroutine(IEShowButton());
    }

    /// <summary>
    /// Each tween lasts 0.3 s and the wait matches it, so the scale-back starts as the growth ends.
    /// </summary>
    public IEnumerator IEShowButton()
    {
        Debug.Log("Show Button Start");
        buttonShop.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.3f);
        buttonAchievement.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.3f);
        buttonLeaderboard.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.3f);
        buttonSound.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.3f);
        buttonPlay.transform.GetChild(0).DORotate(new Vector3(0, 0, -10), 0.3f);
        buttonRate.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.3f);
        buttonCredits.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.3f);

        // Real time is used, so Time.timeScale neither stretches nor stops this wait.
        yield return new WaitForSecondsRealtime(0.3f);

        buttonShop.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
        buttonAchievement.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
        buttonLeaderboard.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
        buttonSound.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
        buttonRate.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
        buttonPlay.transform.GetChild(0).DORotate(new Vector3(0, 0, 0), 0.3f);
        buttonCredits.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
        // The Animators are switched on right after the scale-back tweens are started, not after
        // they finish.
        EnableButtonAnimator();
    }

    /// <summary>
    /// Each of the seven buttons must carry an Animator; if one is missing, this method throws.
    /// </summary>
    public void EnableButtonAnimator()
    {
        buttonShop.GetComponent<Animator>().enabled = true;
        buttonAchievement.GetComponent<Animator>().enabled = true;
        buttonLeaderboard.GetComponent<Animator>().enabled = true;
        buttonPlay.GetComponent<Animator>().enabled = true;
        buttonSound.GetComponent<Animator>().enabled = true;
        buttonRate.GetComponent<Animator>().enabled = true;
        buttonCredits.GetComponent<Animator>().enabled = true;
    }
}
