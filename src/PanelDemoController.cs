/*
 * Shows a weapon demo for the selected character. ChangeCharacter and ChangeWeapon only store
 * indices; OnEnable applies them by loading the character's skeleton, setting the weapon skin and
 * activating the matching demo weapon object on the current toggle button. A change made while the
 * panel is already enabled takes effect on the next enable.
 */
using Spine.Unity;
using UnityEngine;

public class PanelDemoController : MonoBehaviour
{
    public SkeletonGraphic mainCharacter;
    public SkeletonDataAsset[] dataAssets;
    public PanelCharacterController characterController;
    public PanelWeaponController weaponController;
    ButtonCharacterUpgrade currentCharacter;
    public int indexWeapon;
    public int indexCharacter;

    void OnEnable()
    {
        mainCharacter.skeletonDataAsset = dataAssets[indexCharacter];
        mainCharacter.Clear();
        mainCharacter.Initialize(true);
        // The skin name is built from the weapon index; e.g. indexWeapon 2 selects the skin gun2.
        mainCharacter.Skeleton.SetSkin("gun" + indexWeapon);

        currentCharacter = characterController.currentCharacter;

        for (int i = 0; i < currentCharacter.demoWeapons.Length; i++)
        {
            currentCharacter.demoWeapons[i].SetActive(indexWeapon == i);
        }
    }

    void Awake()
    {
        ChangeCharacter(LWDataManager.currentCharacter);
    }
    public void ChangeCharacter(int index)
    {
        indexCharacter = index;
    }

    public void ChangeWeapon(int indexWeapon)
    {
        this.indexWeapon = indexWeapon;
    }

    public void CloseDemo()
    {
        gameObject.SetActive(false);
    }
}
