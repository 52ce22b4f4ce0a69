/*
 * Runs the in-game equipment shop. ItemMoveIn slides each slot to its normalPos one after another,
 * using unscaled time (SetUpdate(true) and WaitForSecondsRealtime) so the slide runs while time is
 * stopped. isMoveIn turns on only after the slide ends, and only then do Escape or Pause start the
 * slide out. ItemMoveOut slides the slots off in reverse order and plays the disappear animation;
 * Disable hides the shop, sets time scale back to 1, unpauses the GUI and clears the open flags.
 * SetupData fills the slots from a ShopController's items and bought flags, and UpdateBought
 * writes the flags back.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class GUIShopIngame : MonoBehaviour
{
    private Animator animator;
    public DOTweenAnimation[] itemDOTween;
    public GUIItemIngame[] itemShop;
    public ShopController currentShop;

    public GameObject panelNotEnoughMoney;

    public AudioClip soundOpen;
    public AudioClip soundClose;

    public Text textCoin;

    /// <summary>
    /// On-screen x for slot i; it needs at least as many entries as itemDOTween.
    /// </summary>
    public float[] normalPos;
    
    public Text textTitle;
    /// <summary>
    /// Never read in this class.
    /// </summary>
    private float timeOut;

    private bool isMoveIn;
    string title = "  EQUIPMENT  ";
   

    private void Awake()
    {
        animator = GetComponent<Animator>();
        for (int i = 0; i < itemDOTween.Length; i++)
        {
            itemDOTween[i].easeType = Ease.InOutElastic;
            itemDOTween[i].animationType = DOTweenAnimationType.Move;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isMoveIn)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Resumegame();
            }

            if (Input.GetButtonDown("Pause"))
            {
                Resumegame();
            }
        }

        // The coin label is rewritten every frame from saved gold.
        textCoin.text = LWDataManager.GetGolds() + "";
    }

    public void ItemMoveIn()
    {
        StartCoroutine(IEMoveIn());
    }

    IEnumerator IEMoveIn()
    {
        for (int i = 0; i < itemDOTween.Length; i++)
        {
            // Example with four slots: tweens start at 0.15, 0.3, 0.45 and 0.6 seconds, and
            // isMoveIn turns on at 0.85 seconds.
            yield return new WaitForSecondsRealtime(0.15f);
            itemDOTween[i].GetComponent<RectTransform>().DOLocalMoveX(normalPos[i], 0.25f).SetUpdate(true);
        }

        if (soundOpen != null)
        {
            SoundManager.Instance.PlayOneShot(soundOpen);
        }

        yield return new WaitForSecondsRealtime(0.25f);

        isMoveIn = true;
    }

    public void ItemMoveOut()
    {
        StartCoroutine(IEMoveOut());
    }

    IEnumerator IEMoveOut()
    {
        for (int i = itemDOTween.Length - 1; i >= 0; i--)
        {
            yield return new WaitForSecondsRealtime(0.15f);
            // An x of 900 moves each slot off screen; slots leave in reverse order.
            itemDOTween[i].GetComponent<RectTransform>().DOLocalMoveX(900, 0.25f).SetUpdate(true);
        }

        yield return new WaitForSecondsRealtime(0.25f);
        if(soundClose != null)
            SoundManager.Instance.PlayOneShot(soundClose);
        animator.Play("ShopIngameDisappear", 0);
    }


    public void Resumegame()
    {
        ItemMoveOut();
    }

    public void OpenShop()
    {
        Context.isShowTabCharacter = false;
        Context.isShowTabCoin = true;
        GUIManager.Instance.panelShop.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
        // Brings time back to normal speed along with the GUI pause state.
        Time.timeScale = 1;
        GUIManager.Instance.SetPause(false);
        currentShop.isOpen = false;
        isMoveIn = false;
    }

    public void SetupData(ShopItem[] items, float priceConfig, bool[] isBought)
    {
        // items and isBought are read by slot index, so both need at least itemShop.Length
        // entries.
        for (int i = 0; i < itemShop.Length; i++)
        {
            itemShop[i].Reset();
            itemShop[i].SetupData(items[i], priceConfig);
        }

        // A separate pass after all slots are set up, because a later slot's Reset would undo the
        // grey-out that DisableItemInType applies to earlier slots of the same type.
        for (int i = 0; i < itemShop.Length; i++)
        {
            if (isBought[i])
            {
                itemShop[i].soldOutIcon.SetActive(true);
                itemShop[i].DisableItemInType();
                itemShop[i].isSold = true;
            }
            else
            {
                itemShop[i].soldOutIcon.SetActive(false);
            }
        }
    }

    public void UpdateBought()
    {
        // Slot i's sold flag goes to entry i of a four-entry array that replaces the shop's
        // record.
        bool[] isBought = new bool[4];
        for (int i = 0; i < itemShop.Length; i++)
        {
            isBought[i] = itemShop[i].isSold;
        }

        currentShop.isBought = isBought;
    }
}
