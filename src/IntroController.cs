/*
 * Plays the intro. Once EndAnimation turns on the text and image tweens, Update loops an eye blink
 * on unscaled time. CloseIntro then goes to the tutorial on first play and to the main menu
 * otherwise.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using DG.Tweening;

public class IntroController : MonoBehaviour
{

    public DOTweenAnimation text, image;
    public GameObject eyeObj;

    public float timeOut,lengthAppear;
    public AudioClip soundHit, soundAlert;

    bool isAnimation;
    /// <summary>
    /// Countdowns for the four blink phases, run in order: shown for timeOut, then hidden, shown
    /// and hidden for lengthAppear each.
    /// </summary>
    float timeOut1, timeOut2, timeOut3, timeOut4;
    // Use this for initialization
    void Start()
    {
        Time.timeScale = 1;
        timeOut1 = timeOut;
        timeOut2 = timeOut3 = timeOut4 = lengthAppear;


    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time keeps the blink running whatever Time.timeScale is. With timeOut 2 and
        // lengthAppear 0.1, the eye stays visible for 2 s, then goes off, on and off for 0.1 s
        // each, and the counters reset.
        if(isAnimation)
        {
            if(timeOut1 > 0)
            {
                timeOut1 -= Time.unscaledDeltaTime;
                eyeObj.gameObject.SetActive(true);
            }
            else if(timeOut2 > 0)
            {
                timeOut2 -= Time.unscaledDeltaTime;
                eyeObj.gameObject.SetActive(false);
            }
            else if(timeOut3 > 0)
            {
                timeOut3 -= Time.unscaledDeltaTime;
                eyeObj.gameObject.SetActive(true);
            }
            else if(timeOut4 > 0)
            {
                timeOut4 -= Time.unscaledDeltaTime;
                eyeObj.gameObject.SetActive(false);
            }
            else
            {
                timeOut1 = timeOut;
                timeOut2 = lengthAppear;
                timeOut3 = lengthAppear;
                timeOut4 = lengthAppear;
                eyeObj.gameObject.SetActive(true);
            }
        }
    }

    public void EndAnimation()
    {
        text.gameObject.SetActive(true);
        image.gameObject.SetActive(true);
        text.enabled = true;
        image.enabled = true;
		isAnimation = true;
    }

	public void CloseIntro(){
        // On first play the flag is recorded and the tutorial loads; otherwise Context.isShowLevel
        // is set before the main menu loads.
        if (LWDataManager.IsFirstPlay ()) {
			LWDataManager.SetFirstPlay ();
            LevelManager.Instance.GotoLevel("Tutorials");
		} else {
			Context.isShowLevel = true;
            LevelManager.Instance.GotoLevel("Contra_MainMenu");
		}
	}

    /// <summary>
    /// Both sound helpers do nothing when no clip is assigned.
    /// </summary>
    public void PlaySoundAlert()
    {
        if(soundAlert != null)
        {
            PersistentSingleton<SoundManager>.Instance.PlayOneShot(soundAlert, 1);
        }
    }

    public void PlaySoundHit()
    {
        if(soundHit != null)
        {
            PersistentSingleton<SoundManager>.Instance.PlayOneShot(soundHit, 1);
        }
    }
}
