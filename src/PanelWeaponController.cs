/*
 * Manages the row of gun toggle buttons for the current character and sends the selected gun's
 * data to the info and demo panels. LoadCharacterInfo hides buttons that have no gun and refreshes
 * the rest. ShowWeapon reads the stored level and next price from the shop database. An
 * UpgradeMessage, subscribed in Start and disposed in OnDestroy, refreshes the upgraded button and
 * the price.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using MoreMountains.Tools;

public class PanelWeaponController : MonoBehaviour
{
    public ButtonGunUpgrade[] toggleButton;
    public PanelInfoUpgrade panelInfo;
    public PanelDemoController panelDemo;
    [Space(20)]
    public int indexWeapon;
    CharacterDatabase characterDB;
    CompositeDisposable subsriptions;
    void Start()
    {
        subsriptions = new CompositeDisposable();
        subsriptions.Add(MessageBroker.Default.Receive<MainMenuMessages.UpgradeMessage>().Subscribe(OnUpgradeWeapon));

    }
    private void OnDestroy()
    {
        subsriptions.Dispose();
    }
    public void ChangeWeapon(int indexChange)
    {
        // Only active buttons are counted, so the wrap assumes the active ones come first; with
        // zero active buttons the modulo throws DivideByZeroException.
        int size = toggleButton.Where(t => t.gameObject.activeInHierarchy).ToArray().Length;
        // Adding size keeps the result non-negative for steps down to -size: index 0 stepping -1
        // with 3 buttons gives (0-1+3)%3 = 2.
        indexWeapon = (indexWeapon + indexChange + size) % size;
        toggleButton[indexWeapon].IsOn = true;
    }
    public void ShowWeapon(int index)
    {
        if (toggleButton[index].IsOn)
        {
            indexWeapon = index;
            int characterIndex = LWDataManager.currentCharacter;
            characterDB = ShopDatabase.Instance.characterDatabase[characterIndex];
            int oldLevel = LWDataManager.WeaponLevel(characterIndex, toggleButton[index].gunID);
            int price = -1;
            // Uses the next level's price, or -1 when none exists: with 4 prices, level 3 gives
            // index 4, so -1 and MAX.
            if (oldLevel + 1 < characterDB.listGun[indexWeapon].priceUpgrade.Length)
            {
                price = characterDB.listGun[indexWeapon].priceUpgrade[oldLevel + 1];
            }
            panelInfo.ChangeInfo(indexWeapon, characterDB.listGun[indexWeapon].ID, characterDB.listGun[indexWeapon].Name,
                oldLevel, characterDB.listGun[indexWeapon].Description.Split(';'), price, characterDB.listGun[indexWeapon].iconSprite);
            // Demo indices are shifted down by one, so gun 0 has no demo.
            if (indexWeapon > 0)
            {
                panelDemo.ChangeWeapon(indexWeapon - 1);
            }
        }
    }
    public void InitInfo()
    {
    }
    public void LoadCharacterInfo()
    {
        int currentCharacterIndex = LWDataManager.currentCharacter;
        characterDB = ShopDatabase.Instance.characterDatabase[currentCharacterIndex];
        // Buttons past the end of the gun list, or with a null entry, are hidden.
        for (int i = 0; i < toggleButton.Length; i++)
        {
            if (i < characterDB.listGun.Count && characterDB.listGun[i] != null)
            {
                UpdateWeaponInfo(i);
            }
            else
            {
                toggleButton[i].gameObject.SetActive(false);
            }
        }
    }

    public void Reset()
    {
        ShowWeapon(1);
        toggleButton[1].IsOn = true;
        indexWeapon = 1;
    }

    public void DisableAll()
    {
        Debug.LogError("DisableAll");
        for (int i = 0; i < toggleButton.Length; i++)
        {
            toggleButton[i].gunPanel.gameObject.SetActive(false);
        }
    }
    public void OnAppear()
    {
        for (int i = 0; i < toggleButton.Length; i++)
        {
            toggleButton[i].isAppear = true;
        }
        // All buttons are flagged, but only the selected one runs its appear effect.
        toggleButton[indexWeapon].OnAppear();
    }
    public void OnDisappear()
    {
        Debug.Log("Disappear");
        for (int i = 0; i < toggleButton.Length; i++)
        {
            toggleButton[i].isAppear = false;
        }
        toggleButton[indexWeapon].OnDisappear();
    }
    void UpdateWeaponInfo(int index)
    {
        int indexCharacter = LWDataManager.currentCharacter;
        int oldLevel = LWDataManager.WeaponLevel(indexCharacter, characterDB.listGun[index].ID);
        int price = -1;
        if (oldLevel + 1 < characterDB.listGun[index].priceUpgrade.Length)
        {
            price = characterDB.listGun[index].priceUpgrade[oldLevel + 1];
        }
        toggleButton[index].SetInfo(characterDB.listGun[index].ID, oldLevel, characterDB.listGun[index].itemSprite);
        // Overwrites the panel price with that of whichever gun was refreshed last.
        panelInfo.ReloadPrice(price, oldLevel);
    }
    public void OnUpgradeWeapon(MainMenuMessages.UpgradeMessage msg)
    {
        // The index comes from PanelInfoUpgrade and equals the indexWeapon that ShowWeapon last
        // passed.
        int index = msg.index;
        UpdateWeaponInfo(index);
        toggleButton[index].EffectUpgrade();
    }
}
