/*
 * Shows a combo counter that plays an Appear animation when enabled and a Disappear animation once
 * timeOut seconds pass with no new hit. UpdateCombo refreshes the text and restarts the countdown,
 * so steady hits keep it on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class ComboHitText : MonoBehaviour {

    public Text comboCount;
    public float timeOut;
    private float timeText;

    private Animator animator;
    private Vector3 originPosition;

    private void Awake()
    {
        this.animator = GetComponent<Animator>();
        this.timeText = timeOut;
        originPosition = this.transform.position;
    }

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (this.timeText > 0)
        {
            this.timeText -= Time.deltaTime;
        }
        else
        {
            // This runs every frame once the timer reaches zero, until the object is turned off.
            this.animator.enabled = true;
            this.animator.Play("Disappear", 0);            
        }
    }

    private void OnEnable()
    {        
        this.animator.enabled = false;
        this.timeText = this.timeOut;
        this.animator.enabled = true;
        this.animator.Play("Appear", 0);
    }

    public void UpdateCombo(int numberHit)
    {
        // Seven hits show as "7X".
        this.comboCount.text = numberHit + "X";
        this.timeText = timeOut;
    }    

    public void Disable()
    {
        // Turning the object off lets OnEnable restart the timer and play Appear the next time it
        // is enabled.
        this.gameObject.SetActive(false);
        this.animator.enabled = false;
    }

    IEnumerator IEDisable()
    {
        yield return new WaitForSeconds(this.timeOut);
        this.animator.enabled = true;
        this.animator.Play(0);
    }
}
