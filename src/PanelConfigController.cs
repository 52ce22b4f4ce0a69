/*
 * Controls-layout panel. While enabled it pauses game time and music. ChangeController mirrors and
 * repositions both its own preview buttons and the matching in-game buttons held by GUIManager,
 * and leaving brings back the pause screen.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using DG.Tweening;

public class PanelConfigController : BaseSubPanel
{
    public GameObject panelController, panelButtonMove, panelButtonShootAndJump;
    public RectTransform buttonLeft, buttonRight, buttonJump, buttonFire;
    /// <summary>
    /// Fixed local positions for the jump and fire buttons; ChangeController picks set 1 or set 2.
    /// </summary>
    Vector2 buttonJumpPos1 = new Vector2(94f, 1.32f);
    Vector2 buttonJumpPos2 = new Vector2(-69f, 1.32f);
    Vector2 buttonFirePos1 = new Vector2(-113.2f, 1.32f);
    Vector2 buttonFirePos2 = new Vector2(98f, 154f);
    protected override void OnEnable()
    {
        base.OnEnable();
        Time.timeScale = 0;
        SoundManager.Instance.PauseMusic();
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickExit();
        }
    }

    public void ChangeController(int index)
    {
        Transform trans = GUIManager.Instance.panelGameButton.transform;
        // Indices 0 and 1 keep normal scale, while 2 and above flip the panels horizontally with x
        // = -1.
        Vector3 scale = index < 2 ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
        panelController.transform.localScale = scale;
        trans.localScale = scale;
        trans = GUIManager.Instance.panelButtonMove.transform;
        scale = index < 2 ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
        panelButtonMove.transform.localScale = scale;
        trans.localScale = scale;

        RectTransform transButton = GUIManager.Instance.buttonJump;
        // Even indices use the first positions and odd ones the second; index 3, for example, is
        // mirrored and uses buttonJumpPos2 and buttonFirePos2. The Vector2 converts to a Vector3
        // with z = 0.
        scale = index % 2 == 0 ? buttonJumpPos1:buttonJumpPos2;
        buttonJump.localPosition = scale;
        transButton.localPosition = scale;

        transButton = GUIManager.Instance.buttonFire;
        scale = index % 2 == 0 ? buttonFirePos1:buttonFirePos2;
        buttonFire.localPosition = scale;
        transButton.localPosition = scale;

    }

    public override bool OnPressEscape()
    {
        if (isRuning == true)
        {
            return false;
        }
        else
        {
            PlayDisAppear();
        }
        return true;
    }

    public void OnClickExit()
    {
        if (isRuning == true)
        {
            return;
        }
        else
        {
            Debug.Log("Play disappear");
            // The pause screen is reactivated through onClosePanel, which is assigned before the
            // disappear animation starts.
            onClosePanel = () =>
            {
                GUIManager.Instance.PauseScreen.SetActive(true);
            };
            PlayDisAppear();
        }

    }
}
