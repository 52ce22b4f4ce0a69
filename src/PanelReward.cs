/*
 * Reward screen that shows a character's Spine skeleton and name and plays one-shot sounds on
 * request. On claim it returns to the main menu scene with a Context flag set to pick either the
 * upgrade view or the level view.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UniRx;
using UnityEngine.SceneManagement;
public class PanelReward : MonoBehaviour
{
    public SkeletonGraphic character;
    public Text characterName;
    public AudioClip soundLightOn;
    public AudioClip soundLightOff;
    public AudioClip soundTextOn;
    public AudioClip soundYeah;
    public bool isCharacterReward = true;
    void Start()
    {

    }

    void Update()
    {

    }

    public void SetData(CharacterItem data)
    {
        // The graphic is disabled while the asset and skin change, then Clear and Initialize(true)
        // rebuild it from the new data before it is enabled again.
        character.enabled = false;
        character.skeletonDataAsset = data.dataAsset;
        characterName.text = data.name;
        // The gun name is used as the starting skin name.
        character.initialSkinName = data.gunName;
        character.Clear();
        character.Initialize(true);
        character.enabled = true;
    }

    public void PlaySoundLightOn()
    {
        PersistentSingleton<SoundManager>.Instance.PlayOneShot(soundLightOn, 1f);
    }
    public void PlaySoundLightOff()
    {
        PersistentSingleton<SoundManager>.Instance.PlayOneShot(soundLightOff, 1f);
    }
    public void PlaySoundTextOn()
    {
        PersistentSingleton<SoundManager>.Instance.PlayOneShot(soundTextOn, 1f);
    }
    public void PlaySoundYeah()
    {
        PersistentSingleton<SoundManager>.Instance.PlayOneShot(soundYeah, 1f);
    }
    public void ClaimReward()
    {
        if(isCharacterReward)
        {
            ShowCharacter();
        }
        else
        {
            ShowMap();
        }
    }
    public void ShowMap()
    {
        // The flag is set before the scene change, so it is already true when the main menu loads.
        Context.isShowLevel = true;
        Singleton<LevelManager>.Instance.GotoLevel("Contra_MainMenu");
    }
    public void ShowCharacter()
    {
        Context.isShowUpgrade = true;
        Singleton<LevelManager>.Instance.GotoLevel("Contra_MainMenu");
    }
}
