/*
 * Shows the head sprite and name of the currently selected character from the shop database,
 * refreshing on every enable and whenever ChangeCharacter is called directly.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class IconUpgradeController : MonoBehaviour
{
    public Image iconCharacter;
    [SerializeField] Text characterName;
    void OnEnable()
    {
        ChangeCharacter();
    }

    public void ChangeCharacter()
    {
        var index = LWDataManager.currentCharacter;

        iconCharacter.sprite = Singleton<ShopDatabase>.Instance.characterDatabase[index].headSprite;
        characterName.text = Singleton<ShopDatabase>.Instance.characterDatabase[index].characterName;
    }
}
