using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Session state shared by the scenes: the flags that tell a scene what to show when it loads, the
/// land and level being played, the menu's panel stack for back-navigation, and the confirm and
/// waiting dialogs.
/// </summary>
public static class Context
{
    public delegate void OnDeletegateNone();
    public delegate void OnDeletegateObject(object data);

    /// <summary>The menu's intro animation has played in this session.</summary>
    public static bool isShowIntro;
    public static bool isShowLevel;
    public static bool isShowUpgrade;
    public static bool isShowTabCharacter;
    public static bool isShowTabCoin;
    public static bool isIngame;
    public static bool isShowUnityAds;
    public static bool showCheatPanel;
    public static int land;
    public static int level;
    public static Texture2D textureLastscene;

    static readonly Stack<PanelEnum> panels = new Stack<PanelEnum>();
    static ConfirmDialog confirm;
    static WaitingDialog waiting;

    public static ConfirmDialog Confirm
    {
        get
        {
            if (confirm == null)
            {
                confirm = new ConfirmDialog();
            }
            return confirm;
        }
    }

    public static WaitingDialog Waiting
    {
        get
        {
            if (waiting == null)
            {
                waiting = new WaitingDialog();
            }
            return waiting;
        }
    }

    /// <summary>
    /// Starts the menu's dialogs afresh, so nothing left on another scene's dialog shows here.
    /// </summary>
    public static void Init()
    {
        confirm = new ConfirmDialog();
        waiting = new WaitingDialog();
    }

    public static void InitStack()
    {
        panels.Clear();
    }

    public static void PushPanel(PanelEnum panel)
    {
        panels.Push(panel);
    }

    public static PanelEnum PopPanel()
    {
        return panels.Pop();
    }

    public static bool CanPopPanel()
    {
        return panels.Count > 0;
    }

    /// <summary>
    /// Asks the menu scene to show the given panel.
    /// </summary>
    public static void PushMessage(PanelEnum panel)
    {
        switch (panel)
        {
            case PanelEnum.Home:
                MessageBroker.Default.Publish(new MainMenuMessages.HomePanelMessage());
                break;
            case PanelEnum.Upgrade:
                MessageBroker.Default.Publish(new MainMenuMessages.UpgradePanelMessage());
                break;
            case PanelEnum.Map:
                MessageBroker.Default.Publish(new MainMenuMessages.MapPanelMessage());
                break;
        }
    }

    public static void ShowLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }

    public static void ShowAchievement()
    {
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Message dialog: messages wait in turn; the first one shows with its buttons, and a button runs
    /// that message's callback with its data.
    /// </summary>
    public class ConfirmDialog
    {
        class Message
        {
            public string text, yesLabel, noLabel;
            public OnDeletegateObject onYes, onNo;
            public object dataYes, dataNo;
            public bool canCancel;
        }

        readonly Queue<Message> messages = new Queue<Message>();

        public bool isShowing
        {
            get { return messages.Count > 0; }
        }

        public string message
        {
            get { return isShowing ? messages.Peek().text : null; }
        }

        public string yesLabel
        {
            get { return isShowing ? messages.Peek().yesLabel : null; }
        }

        /// <summary>Null when the message has a single button.</summary>
        public string noLabel
        {
            get { return isShowing ? messages.Peek().noLabel : null; }
        }

        public void AddMessageYes(string message, OnDeletegateObject onYes = null, object data = null, string yesLabel = "OK")
        {
            messages.Enqueue(new Message { text = message, yesLabel = yesLabel, onYes = onYes, dataYes = data, canCancel = true });
        }

        public void AddMessageYesNo(string message, OnDeletegateObject onYes, OnDeletegateObject onNo, object dataYes, object dataNo,
            string yesLabel = "Yes", string noLabel = "No", bool canCancel = true)
        {
            messages.Enqueue(new Message
            {
                text = message, yesLabel = yesLabel, noLabel = noLabel, onYes = onYes, onNo = onNo, dataYes = dataYes,
                dataNo = dataNo, canCancel = canCancel
            });
        }

        public void OnClickYes()
        {
            if (!isShowing)
            {
                return;
            }
            Message shown = messages.Dequeue();
            if (shown.onYes != null)
            {
                shown.onYes(shown.dataYes);
            }
        }

        public void OnClickNo()
        {
            if (!isShowing)
            {
                return;
            }
            Message shown = messages.Dequeue();
            if (shown.onNo != null)
            {
                shown.onNo(shown.dataNo);
            }
        }

        /// <summary>A tap beside the dialog closes it as No, unless the message cannot be cancelled.</summary>
        public void OnClickOutside()
        {
            if (isShowing && messages.Peek().canCancel)
            {
                OnClickNo();
            }
        }
    }

    /// <summary>
    /// The busy indicator shown while the store works.
    /// </summary>
    public class WaitingDialog
    {
        public bool isShowing { get; private set; }

        public void HideWaiting()
        {
            isShowing = false;
        }
    }
}
