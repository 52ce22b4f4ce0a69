/*
 * Keeps the character toggles in step with the saved current character. InitInfo and
 * ChangeCharacter select the toggle at that index and tell the demo panel about it.
 * ChangeCharacter also stores the choice and refreshes the weapon panel. OnAppear and OnDisappear
 * set isAppear on every button and update the chosen marker of the current one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCharacterController : MonoBehaviour
{
    public ButtonCharacterUpgrade[] toggleButton;
    public ButtonCharacterUpgrade currentCharacter;
    public PanelDemoController demoController;

    [SerializeField] PanelWeaponController panelWeapon;

    public void InitInfo()
    {
        var index = LWDataManager.currentCharacter;

        // The saved character index is used directly as an index into toggleButton, so the array
        // order must match the database order.
        currentCharacter = toggleButton[index];

        currentCharacter.IsOn = true;
        toggleButton[index].IsOn = true;
        demoController.ChangeCharacter(index);

    }

    public void ChangeCharacter(int index)
    {
        LWDataManager.currentCharacter = index;
        toggleButton[index].IsOn = true;

        panelWeapon.LoadCharacterInfo();
        panelWeapon.Reset();

        currentCharacter = toggleButton[index];

        demoController.ChangeCharacter(index);
    }

    public void DisableAll()
    {
        Debug.LogError("DisableAll");
        for (int i = 0; i < toggleButton.Length; i++)
        {
            toggleButton[i].iconChoose.gameObject.SetActive(false);
        }
    }

    public void OnAppear()
    {
        for (int i = 0; i < toggleButton.Length; i++)
        {
            toggleButton[i].isAppear = true;
        }

        currentCharacter.OnAppear();
    }

    public void OnDisappear()
    {
        for (int i = 0; i < toggleButton.Length; i++)
        {
            toggleButton[i].isAppear = false;
        }

        currentCharacter.OnDisappear();
    }
}
