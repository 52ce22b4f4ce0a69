/*
 * Credits panel that scrolls a RectTransform upward at speedMove units per second until its
 * anchored y reaches the rect's height. It uses unscaled time, so scrolling continues while
 * timeScale is 0. Opening resets the scroll and sets two Spine characters to "run".
 * CompletedAnimation switches them to "idle" and calls OnAppear to allow input. Close sets them
 * back to "run" and plays the disappear animation, with a close action that reopens the previous
 * panel or publishes a home-panel message.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class PanelCreditController : BaseSubPanel
{
    bool isMoving = true;
    public SkeletonGraphic character1;
    public SkeletonGraphic character2;
    public RectTransform scrollRect;
    public float speedMove;
    float maxHeight;
    Vector2 startPos;
    private void Awake()
    {
        // The stop height and start position are read once, before any scrolling, so each opening
        // restarts from the same place.
        maxHeight = scrollRect.sizeDelta.y;
        startPos = scrollRect.anchoredPosition;
    }
    void Update()
    {
        if(isMoving){
            if(scrollRect.anchoredPosition.y < maxHeight){
                scrollRect.anchoredPosition += new Vector2(0,1) * speedMove * Time.unscaledDeltaTime;
            }
        }
    }

    public override bool OnPressEscape()
    {
        // Escape is ignored until OnAppear has run or while a close is running.
        if (isRuning) return false;
        Close();

        return true;
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        isMoving = true;
        scrollRect.anchoredPosition = startPos;
        character1.AnimationState.SetAnimation(0, "run", true);
        character2.AnimationState.SetAnimation(0, "run", true);
    }
    public void CompletedAnimation(){
        OnAppear();
        character1.AnimationState.SetAnimation(0,"idle",true);
        character2.AnimationState.SetAnimation(0,"idle",true);
    }
    public void Close()
    {
        character1.AnimationState.SetAnimation(0,"run",true);
        character2.AnimationState.SetAnimation(0,"run",true);
        onClosePanel = () =>
        {
            if (Context.CanPopPanel())
            {
                PanelEnum nextpanel = Context.PopPanel();
                Context.PushMessage(nextpanel);
            }
            else
            {
                UniRx.MessageBroker.Default.Publish(new MainMenuMessages.HomePanelMessage { });
            }
        };
        PlayDisAppear();
    }

    /// <summary>
    /// isStop true pauses scrolling; false resumes it.
    /// </summary>
    public void StopMoving(bool isStop)
    {
        isMoving = !isStop;
    }
}
