/*
 * Shows one map level button and its state. UpdateUI runs on Start and again on each OnEnable. It
 * reads the saved progress and selection as "land-level" strings. The current level is enlarged
 * with stateSprites[2], a passed level uses stateSprites[1], and any other level is locked with
 * stateSprites[0], a disabled button and no label. The selected level also shows the chosen
 * character's Spine skeleton, and passed checkpoints get markers, with the current one pulsing. A
 * click publishes a LevelMessage unless IsDisable is set.
 */
using System;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using UniRx;

public class MapLevelButton : MonoBehaviour
{
    [SerializeField] private int zone;
    [SerializeField] private int level;

    [SerializeField] private Sprite[] stateSprites;

    [Header("Reference UI")] [SerializeField]
    private Text levelText;

    [SerializeField] private Image buttonImage;
    [SerializeField] private Button button;
    [SerializeField] private GameObject characterImage;

    [SerializeField]
    private Image[] checkpoints;

    public SkeletonDataAsset[] dataAsset;
    
    [SerializeField]
    private Sprite[] checkpointSprite;

    /// <summary>
    /// While true, a click shows the coming-soon message instead of publishing a LevelMessage.
    /// </summary>
    public bool IsDisable = true;

    void Start()
    {
        UpdateUI();
    }

    void OnEnable()
    {
        UpdateUI();
    }

    public void OnClickLevelButton()
    {
        if (IsDisable)
        {
            Context.Confirm.AddMessageYes("Comming soon !");
        }
        else
        {
            MessageBroker.Default.Publish(new MainMenuMessages.LevelMessage() {land = zone, level = level});
        }
    }

    public void UpdateUI()
    {
        // Zone and level are zero-based but shown one-based: zone 0, level 2 reads "1-3".
        levelText.text = String.Format("{0}-{1}", zone + 1, level + 1);
        transform.localScale = Vector3.one;
        // Reset first, so a refresh after progress changes does not keep an earlier scale, button
        // state or character.
        button.interactable = true;
        characterImage.SetActive(false);

        string currentProcess = LWDataManager.GetCurrentProcess();
        // Expects "land-level"; a string without a numeric part before and after the dash makes
        // int.Parse or the index throw.
        string[] split = currentProcess.Split('-');
        int currentLand = int.Parse(split[0]);
        int currentLevel = int.Parse(split[1]);
        // The current level is checked first, so it keeps the enlarged look even if it is also
        // marked passed.
        if (zone == currentLand && level == currentLevel)
        {
            transform.localScale = Vector3.one * 1.2f;
            buttonImage.sprite = stateSprites[2];
        }
        else if (LWDataManager.PassLevelReal(zone, level))
        {
            buttonImage.sprite = stateSprites[1];
        }
        else
        {
            buttonImage.sprite = stateSprites[0];
            button.interactable = false;
            levelText.text = string.Empty;
        }

        string currentSelect = LWDataManager.GetCurrentSelect();
        split = currentSelect.Split('-');
        currentLand = int.Parse(split[0]);
        currentLevel = int.Parse(split[1]);
        if (zone == currentLand && level == currentLevel)
        {
            characterImage.SetActive(true);
            if(characterImage.GetComponent<Spine.Unity.SkeletonGraphic>() != null){
                // The skeleton is swapped while the object is inactive: asset chosen by
                // currentCharacter, cleared, reinitialised, skin "gun0" set, then shown again.
                characterImage.SetActive(false);
                characterImage.GetComponent<Spine.Unity.SkeletonGraphic>().skeletonDataAsset = dataAsset[LWDataManager.currentCharacter];
                characterImage.GetComponent<Spine.Unity.SkeletonGraphic>().Clear();
                characterImage.GetComponent<Spine.Unity.SkeletonGraphic>().Initialize(true);
                characterImage.GetComponent<Spine.Unity.SkeletonGraphic>().Skeleton.SetSkin("gun0");
                characterImage.SetActive(true);
            }
        }

       

        // Checkpoints not passed are hidden, and their tweens are killed so a pulse cannot keep
        // running on a hidden image.
        for (int i = 0; i < checkpoints.Length; i++)
        {
        
            if (LWDataManager.PassedCheckpoint(zone, level, i))
            {
               
                checkpoints[i].gameObject.SetActive(true);
                // The current checkpoint pulses in a loop; DOKill first stops a pulse left over
                // from an earlier refresh.
                if (i == LWDataManager.CurrentCheckpoint(zone, level))
                {
                    checkpoints[i].sprite = checkpointSprite[0];
                    checkpoints[i].DOKill();
                    checkpoints[i].DOFade(0.7f, 1f).SetLoops(-1).SetEase(Ease.InOutQuad);
                }
                else
                {
                    checkpoints[i].sprite = checkpointSprite[1];
                    checkpoints[i].DOKill();
                }

                // Called after the sprite switch, since the two checkpoint sprites may differ in
                // size.
                checkpoints[i].SetNativeSize();
            }
            else
            {
                checkpoints[i].DOKill();
                checkpoints[i].gameObject.SetActive(false);
            }
        }
    }
}
