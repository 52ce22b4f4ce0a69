/*
 * Drives one character toggle on the upgrade screen. On enable it looks up the character's shop
 * entry by characterID, fills in the head sprite and name, and subscribes to the toggle. Each
 * toggle change then swaps the button sprite, scales it up, pauses the idle Animator while
 * selected, and shows the chosen marker only while the panel is marked as appearing. UpdateState
 * makes owned characters selectable and gray-scales unowned ones. PanelCharacterController sets
 * isAppear and calls OnAppear/OnDisappear, and OnClickCharacter hands a selection back to it.
 */
using MoreMountains.Tools;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ButtonCharacterUpgrade : MonoBehaviour
{
    public Toggle toggleButton;
    public Image IconButton;
    public Image iconChoose;
    public Image headImage;
    /// <summary>
    /// Index 0 is used for the off state and index 1 for the on state, so at least two sprites are
    /// needed.
    /// </summary>
    public Sprite[] iconButtonSprite;
    public GameObject[] demoWeapons;
    Animator animator;

    public int characterID;

    [SerializeField] PanelCharacterController panelCharacterController;
    [SerializeField] GameObject[] grayImages;

    CharacterDatabase characterDB;
    [SerializeField] Text nameText;

    public bool isAppear = false;
    IDisposable subscription;

    public bool IsOn
    {
        get
        {
            return toggleButton.isOn;
        }
        set
        {
            toggleButton.isOn = value;
        }
    }

    public bool IsIntractable
    {
        get
        {
            return toggleButton.interactable;
        }
        set
        {
            toggleButton.interactable = value;
        }
    }

    void OnEnable()
    {
        // characterID must be a valid index into the shop's character database before the object
        // is enabled; it is replaced by the entry's own id a few steps later.
        characterDB = Singleton<ShopDatabase>.Instance.characterDatabase[characterID];

        animator = GetComponent<Animator>();

        // The subscription lives from OnEnable to OnDisable, so each enable creates a fresh one
        // and each disable releases it.
        subscription = toggleButton.OnValueChangedAsObservable().Subscribe(e =>
        {
            IconButton.sprite = e ? iconButtonSprite[1] : iconButtonSprite[0];
            toggleButton.transform.localScale = e ? new Vector3(1.1f, 1.1f, 1) : new Vector3(1, 1, 1);

            // The chosen marker follows the toggle only while the panel is visible; OnAppear and
            // OnDisappear bring it back in step when visibility changes.
            if (isAppear)
            {
                iconChoose.gameObject.SetActive(e);
            }

            if (animator != null)
                animator.enabled = !e;
        });

        headImage.sprite = characterDB.headSprite;
        nameText.text = characterDB.characterName;
        characterID = characterDB.id;

        UpdateState();
    }

    void OnDisable()
    {
        subscription.Dispose();
    }

    void UpdateState()
    {
        // Owned characters become selectable toggles with the icon's Button turned off; unowned
        // ones get the reverse plus a grayscale effect on each listed image. Destroying the
        // grayscale component is how the gray look is removed, and the null check keeps a second
        // effect from stacking.
        if (LWDataManager.IsOwnedCharacter(characterID))
        {
            IsIntractable = true;
            if (IconButton.GetComponent<Button>() != null)
                IconButton.GetComponent<Button>().enabled = false;

            foreach (var item in grayImages)
            {
                Destroy(item.GetComponent<_2dxFX_GrayScale>());
            }
        }
        else
        {
            IsIntractable = false;
            if (IconButton.GetComponent<Button>() != null)
                IconButton.GetComponent<Button>().enabled = true;

            foreach (var item in grayImages)
            {
                if (item.GetComponent<_2dxFX_GrayScale>() == null)
                    item.AddComponent<_2dxFX_GrayScale>();
            }
        }
    }
    /// <summary>
    /// Only a switch to on triggers a change, so the off event from the previously selected toggle
    /// does nothing.
    /// </summary>
    public void OnClickCharacter(bool isSelect)
    {
        if (isSelect)
        {
            panelCharacterController.ChangeCharacter(characterID);
        }
    }

    public void OnAppear()
    {
        isAppear = true;
        iconChoose.gameObject.SetActive(toggleButton.isOn);
    }

    public void OnDisappear()
    {
        isAppear = false;
        iconChoose.gameObject.SetActive(false);
    }
}
