/*
 * One toggle for each control layout. Turning it on stores its indexController in LWDataManager,
 * enlarges and swaps its icon, and has PanelConfigController apply that layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonChangeController : MonoBehaviour {

	public int indexController;
	public Toggle toggleButton;
	public GameObject icon;
	public Sprite spriteOn,spriteOff;

	public PanelConfigController panelConfig;

	// Use this for initialization
	void Start () {
		toggleButton.onValueChanged.AddListener(OnValueChange);
		// The listener is added first, so this assignment refreshes the icon through
		// OnValueChange. The call below still applies the saved layout when isOn did not change.
		toggleButton.isOn = LWDataManager.indexController == indexController;
		if (toggleButton.isOn) {
			panelConfig.ChangeController (indexController);
		}
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void ChangeController(){
		LWDataManager.indexController = indexController;
	}

	void OnValueChange (bool value)
	{
		icon.transform.localScale = value ? new Vector3 (1.2f, 1.2f, 1f) : Vector3.one;
		icon.GetComponent<Image> ().sprite = value ? spriteOn : spriteOff;
		if (value) {
			ChangeController ();
			panelConfig.ChangeController (indexController);
		}
	}
}
