/*
 * Runs the death sequence: Die freezes time, shows the player camera and captures the screen into
 * a background image, after which Update fades a grayscale effect in. When the fade completes, a
 * second capture of the greyed screen goes to the die panel and the player camera is turned off.
 * Resume fades the effect back out and restores normal time once it reaches zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using MoreMountains.Tools;
using Com.LuisPedroFonseca.ProCamera2D;
using PathologicalGames;
using DG.Tweening;

using MoreMountains.CorgiEngine;

public class DieController : MonoBehaviour {
	public _2dxFX_GrayScale grayScale;
	public Camera playerCam;
	public Image imageBackground;
	public float speedGrey;
	float currentGrey;
	bool isAnimated;
	/// <summary>
	/// 1 fades toward grey; Resume sets -2, so the fade back runs at twice speedGrey.
	/// </summary>
	int direction = 1;

	// Use this for initialization
	void Start () {
		currentGrey = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		if (isAnimated) {
			if(currentGrey >= 0f && currentGrey <= 1f){
				// Unscaled time is used because Die sets timeScale to 0, which would stall a
				// scaled fade.
				currentGrey += direction * speedGrey * Time.unscaledDeltaTime;
				grayScale._EffectAmount = currentGrey;
			} else {
				// The value has just left 0..1, so it is clamped to the end reached and the
				// animation stops.
				if(direction == 1){
					currentGrey = 1f;
					StartCoroutine(IECaptureImage());
				} else {
					currentGrey = 0f;
					Time.timeScale = 1f;
				}
				grayScale._EffectAmount = currentGrey;
				isAnimated = false;
			}
		}
	}

	IEnumerator IECaptureImage()
	{
		// ReadPixels copies the finished frame, so capture waits until this frame's rendering is
		// done.
		yield return new WaitForEndOfFrame();
		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false, true);

		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();

		yield return new WaitForEndOfFrame();
		// The last death's snapshot and this death's background are shown no more, so they are
		// released rather than kept for the whole session.
		if (Context.textureLastscene != null)
			Destroy (Context.textureLastscene);
		Context.textureLastscene = tex;
		imageBackground.gameObject.SetActive (false);
		Destroy (imageBackground.sprite.texture);
		Destroy (imageBackground.sprite);
		GUIManager.Instance.panelDie.SetTextureDie (tex);
		GUIManager.Instance.panelDie.gameObject.SetActive (true);
		playerCam.enabled = false;
		playerCam.gameObject.SetActive (false);
	}

	IEnumerator IECaptureForBackground()
	{
		yield return new WaitForEndOfFrame();
		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false, true);

		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();

		yield return new WaitForEndOfFrame();
		Sprite sprite = Sprite.Create (tex, new Rect (0f, 0f, tex.width, tex.height), new Vector2 (0f, 0f));
		imageBackground.sprite = sprite;
		imageBackground.gameObject.SetActive (true);
		direction = 1;
		isAnimated = true;
		currentGrey = 0f;
		grayScale._EffectAmount = 0f;
	}

	public void Die(){
		Time.timeScale = 0f;
		GUIManager.Instance.HUD.SetActive (false);
		playerCam.gameObject.SetActive (true);
		playerCam.enabled = true;
		StartCoroutine (IECaptureForBackground ());

		// The increment goes through the property setter, which stores the count and may report
		// achievement progress.
		GameAchievement.numberPlayerDie++;
	}

	public void Resume(){
		// Starting at 1 and moving by 2 * speedGrey per second, the value drops below 0 after 0.5
		// / speedGrey seconds, and Update then sets timeScale back to 1.
		direction = -2;
		currentGrey = 1f;
		grayScale._EffectAmount = 1f;
		isAnimated = true;
		imageBackground.gameObject.SetActive (false);
	}
}
