/*
 * Pause menu. Resume plays the disappear animation, and Disable restores time, unpauses the GUI
 * and resumes music. GoToMenu shows an interstitial and loads the main menu, and the controls
 * option swaps this panel for the configuration panel.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class PanelPauseController : MonoBehaviour
{

    Animator animator;
    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Disappear()
    {
        animator.Play("PanelPauseDisappear");
    }

    public void Resume()
    {
        Disappear();
    }
    public void GoToMenu()
    {
        PersistentSingleton<AdmobAds>.Instance.ShowInterstitial();
        LevelManager.Instance.GotoLevel("Contra_MainMenu");
    }

    public void ShowControllerConfig()
    {
        // The config panel pauses time again when enabled and reopens the pause screen when it
        // exits.
        gameObject.SetActive(false);
        GUIManager.Instance.panelConfigController.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
        Time.timeScale = 1;
        GUIManager.Instance.SetPause(false);
        SoundManager.Instance.UnPauseMusic();
    }
}
