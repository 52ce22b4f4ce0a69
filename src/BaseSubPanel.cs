/*
 * Base for menu panels that gates input with isRuning. OnEnable sets it true. OnAppear clears it
 * and plays the open sound. PlayDisAppear starts the "DisAppear" animation only while it is false.
 * OnDisappear runs onClosePanel, plays the close sound and deactivates the object. Subclasses
 * supply OnPressEscape.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public abstract class BaseSubPanel : MonoBehaviour
{
	protected bool isRuning;
	public OnClosePanel onClosePanel = null;
	public delegate void OnClosePanel();

	public AudioClip soundOpen;
	public AudioClip soundClose;
	private Animator animator;
	public virtual void Start()
	{
		animator = GetComponent<Animator>();
	}
	protected virtual void OnEnable()
	{
		isRuning = true;
	}

	public abstract bool OnPressEscape();

	public virtual void Close(){
        
    }

	public virtual void PlayDisAppear(){
		// Blocks a second close request while a transition is running, and before OnAppear has
		// run.
		if(isRuning == true) return;
		Debug.Log("Disable");
		if(animator != null){
			animator.Play("DisAppear",0);
			isRuning = true;
		}
	}
	public virtual void OnAppear()
	{
		isRuning = false;
		if(soundOpen != null){
			PersistentSingleton<SoundManager>.Instance.PlayOneShot(soundOpen,1);
		}

	}
	public virtual void OnDisappear(){
		if(onClosePanel != null){
            onClosePanel();
		}
		if(soundClose != null){
			PersistentSingleton<SoundManager>.Instance.PlayOneShot(soundClose,1);
		}
        isRuning = true;
        gameObject.SetActive(false);
	}
}
