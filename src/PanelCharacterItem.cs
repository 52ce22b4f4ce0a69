/*
 * Plays the show and hide animations of the character detail panel and passes the data on to it.
 * isShowCharacter turns true on show and false only when MarkHide is called, so it stays true
 * while the hide animation plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCharacterItem : MonoBehaviour
{
    public MenuShopController shopController;
    public PanelCharacterDetail detail;

    Animator animator;

    public bool isShowCharacter;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void ShowCharacterDetail(string PackID,CharacterItem data,CharacterShopItem item, string price, bool canBuy)
    {
        animator.Play("ShowCharacter", 0);
        isShowCharacter = true;
        detail.SetData(PackID,data, item, price, canBuy);
    }

    public void HideCharacterDetail()
    {
        animator.Play("HideCharacter", 0);
    }

    public void MarkHide()
    {
        isShowCharacter = false;
    }
}
