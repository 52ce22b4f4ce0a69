/*
 * Represents one gun slot. Start subscribes to the toggle so that selecting it scales the button,
 * stops its Animator, swaps the frame sprite, enables the icon outline and, while isAppear is set,
 * shows the gun panel. SetInfo fills in the id, icon and level badge and then activates the slot;
 * EffectUpgrade makes the badge pop.
 */
using DG.Tweening;
using MoreMountains.Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ButtonGunUpgrade : MonoBehaviour
{
    public Toggle toggleButton;
    public Image gunIcon;
    public Image gunPanel;
    public Image iconGunChoose;
    public Sprite[] gunPanelSprite;

    [SerializeField]
    Image IconLevelGun;

    [SerializeField]
    Sprite[] spriteLevel;

    public string gunID;

    public bool isAppear = false;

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

    void Start()
    {
        toggleButton.OnValueChangedAsObservable().Subscribe(e =>
        {
            GetComponent<Animator>().enabled = !e;

            toggleButton.transform.localScale = e ? new Vector3(1.2f, 1.2f, 0) : new Vector3(1f, 1f, 1);

            if (isAppear)
            {
                gunPanel.gameObject.SetActive(e);
            }

            iconGunChoose.sprite = e ? gunPanelSprite[1] : gunPanelSprite[0];

            gunIcon.GetComponent<_2dxFX_Outline>().enabled = e;
        });
    }

    public void SetInfo(string gunID, int level, Sprite sprite)
    {
        this.gunID = gunID;
        gunIcon.sprite = sprite;

        // A level outside the spriteLevel range leaves the previous badge sprite in place; e.g.
        // with four sprites, level 3 shows spriteLevel[3] and level 4 keeps the old one.
        if(level >=0 && level < spriteLevel.Length)
        {
            IconLevelGun.sprite = spriteLevel[level];
        }

        gameObject.SetActive(true);
    }

    public void EffectUpgrade()
    {
        // The badge jumps to three times its size and tweens back to normal size over half a
        // second.
        IconLevelGun.transform.localScale = Vector3.one * 3;
        IconLevelGun.transform.DOScale(Vector3.one, 0.5f);
    }

    public void OnAppear()
    {
        isAppear = true;
        gunPanel.gameObject.SetActive(toggleButton.isOn);
    }

    public void OnDisappear()
    {
        isAppear = false;
        gunPanel.gameObject.SetActive(false);
    }
}
