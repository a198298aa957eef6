/*
 * Keeps messages in a list whose front entry is the one on screen. ShowMessageUI inserts a message
 * and redraws. A button press (_Close) or an expired close time (Update) removes the front entry,
 * redraws to show the next one, and only then calls that message's callback. Because of that
 * order, a callback that queues another message finds the queue already advanced.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The message dialog shown above every scene. Messages wait in a queue, critical ones before
/// warnings; the dialog shows the first, with a confirm button or yes and no buttons. Pressing one
/// closes the message, shows the next and then calls the message's callback.
/// </summary>
public class TopViewModel : MonoBehaviour
{
    public enum MessageUI_Priority
    {
        Warning = 0,
        Critical
    }

    public enum MessageUI_BtnType
    {
        OnlyConfirm = 0,
        YesNo
    }

    public delegate void TopMenuEventDelegate();

    public GameObject m_MessageUI;
    public UILabel m_MessageLabel;
    public GameObject m_ConfirmBtn;
    public GameObject m_YesBtn;
    public GameObject m_NoBtn;

    private class Message
    {
        public MessageUI_Priority m_ePriority;
        public MessageUI_BtnType m_eBtnType;
        public string m_sMsg;
        public TopMenuEventDelegate m_ConfirmCB;
        public TopMenuEventDelegate m_CancelCB;
        public float m_fCloseTime;
        public TopMenuEventDelegate m_CloseCB;
    }

    /// <summary>
    /// Set by the first Awake or by Instance(); a later Awake never replaces it.
    /// </summary>
    private static TopViewModel s_Instance;
    private readonly List<Message> m_Queue = new List<Message>();

    /// <summary>
    /// Without the boot scene's dialog, a bare one keeps the messages.
    /// </summary>
    public static TopViewModel Instance()
    {
        // A bare object has no dialog or buttons, so _Refresh returns early and its messages can
        // only leave through a close time.
        if (s_Instance == null)
        {
            GameObject go = new GameObject("TopViewModel");
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<TopViewModel>();
        }
        return s_Instance;
    }

    void Awake()
    {
        if (s_Instance == null)
        {
            s_Instance = this;
        }
        // Each button is wired only if assigned, and yes and confirm both take the confirm path.
        if (m_ConfirmBtn != null)
        {
            UIEventListener.Get(m_ConfirmBtn).onClick = go => _Close(true);
        }
        if (m_YesBtn != null)
        {
            UIEventListener.Get(m_YesBtn).onClick = go => _Close(true);
        }
        if (m_NoBtn != null)
        {
            UIEventListener.Get(m_NoBtn).onClick = go => _Close(false);
        }
    }

    void Update()
    {
        // A message given a close time closes by itself then, with its close callback.
        if (m_Queue.Count > 0 && m_Queue[0].m_fCloseTime > 0f && Time.time >= m_Queue[0].m_fCloseTime)
        {
            // The callback is read before removal; a close time of 0 means the message never
            // closes by itself.
            TopMenuEventDelegate cb = m_Queue[0].m_CloseCB;
            m_Queue.RemoveAt(0);
            _Refresh();
            if (cb != null)
            {
                cb();
            }
        }
    }

    public void ShowMessageUI(MessageUI_Priority ePriority, MessageUI_BtnType eBtnType, string sMsg, TopMenuEventDelegate confirmCB = null, TopMenuEventDelegate cancelCB = null, int iCloseSeconds = 0, TopMenuEventDelegate closeCB = null)
    {
        Message msg = new Message();
        msg.m_ePriority = ePriority;
        msg.m_eBtnType = eBtnType;
        msg.m_sMsg = sMsg;
        msg.m_ConfirmCB = confirmCB;
        msg.m_CancelCB = cancelCB;
        // For example, 5 seconds asked at Time.time 12.3 closes the message at 17.3.
        msg.m_fCloseTime = iCloseSeconds > 0 ? Time.time + iCloseSeconds : 0f;
        msg.m_CloseCB = closeCB;

        int index = m_Queue.Count;
        if (ePriority == MessageUI_Priority.Critical)
        {
            // With queue [C1, C2, W1], a new critical lands at index 2: after the other criticals,
            // before W1. If a warning is on screen, a critical goes to index 0 and the warning
            // waits behind it.
            index = m_Queue.FindIndex(m => m.m_ePriority != MessageUI_Priority.Critical);
            if (index < 0)
            {
                index = m_Queue.Count;
            }
        }
        m_Queue.Insert(index, msg);
        _Refresh();
    }

    /// <summary>
    /// Hiding drops every waiting message without calling back.
    /// </summary>
    public void ShowHideMessageUI(bool bShow)
    {
        if (!bShow)
        {
            // Showing with true only redraws the front message.
            m_Queue.Clear();
        }
        _Refresh();
    }

    private void _Close(bool bConfirm)
    {
        if (m_Queue.Count == 0)
        {
            return;
        }
        Message msg = m_Queue[0];
        m_Queue.RemoveAt(0);
        _Refresh();
        // The callback is picked after removal and redraw, so a message it queues is the one
        // displayed next.
        TopMenuEventDelegate cb = bConfirm ? msg.m_ConfirmCB : msg.m_CancelCB;
        if (cb != null)
        {
            cb();
        }
    }

    private void _Refresh()
    {
        if (m_MessageUI == null)
        {
            return;
        }
        bool bShow = m_Queue.Count > 0;
        if (bShow)
        {
            Message msg = m_Queue[0];
            m_MessageLabel.text = msg.m_sMsg;
            // Only the buttons for the message's type are active, so confirm and yes/no never show
            // together.
            m_ConfirmBtn.SetActive(msg.m_eBtnType == MessageUI_BtnType.OnlyConfirm);
            m_YesBtn.SetActive(msg.m_eBtnType == MessageUI_BtnType.YesNo);
            m_NoBtn.SetActive(msg.m_eBtnType == MessageUI_BtnType.YesNo);
        }
        m_MessageUI.SetActive(bShow);
    }
}
