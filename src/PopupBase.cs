/*
 * Base popup showing a title and a message in either a simple or a scrollable area, opened and
 * closed through Animator triggers. open and close set a trigger and start waitAnimationEnd, which
 * polls the animator until the clip's state is left and then calls onOpenAnimationEnd or
 * onCloseAnimationEnd. Those handlers run the one registered opened or closed listener. The open
 * handler also scrolls the message to the top, and the close handler deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class PopupBase : MonoBehaviour
{
	const string CLIP_POPUP_OPEN = "Popup_Open";
    const string CLIP_POPUP_CLOSE = "Popup_Close";
    const string ANIMATOR_TRIGGER_OPEN = "OpenTrigger";
    const string ANIMATOR_TRIGGER_CLOSE = "CloseTrigger";

    public Text _title;
    public Text _messageTitle;
    public MessageType _messageType = MessageType.Simple;

    [Header("Simple Message")]
    public RectTransform _simpleMessageArea;
    public Text _message;

    [Header("Scrollable Message")]
    public RectTransform _scrollableMessageArea;
    public Text _scrollableMessage;

    /// <summary>
    /// Created on first use by the setters below; null means no listener has been set.
    /// </summary>
    UnityEvent m_OnOpened;
    UnityEvent m_OnClosed;

    Animator m_Animator;
    /// <summary>
    /// Set only when a scrollable area exists; used to reset the scroll position after opening.
    /// </summary>
    ScrollRect m_MessageScrollRect;

    //--------------------------------------------------
    // 表示方法
    //--------------------------------------------------

    public enum MessageType
    {
        /// <summary>
        /// Simple and Scrollable each show their own area; None hides both.
        /// </summary>
        Simple,
        Scrollable,
        None,
    }

    protected virtual void Awake()
    {
        // The Animator is required, since open and close use it without a null check.
        m_Animator = GetComponent<Animator>();

        if (_scrollableMessageArea != null)
        {
            m_MessageScrollRect = _scrollableMessageArea.GetComponent<ScrollRect>();
        }
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// 開いた時の時のイベント
    /// </summary>
    public void setOnOpenedEvent(UnityAction iAction)
    {
        if (m_OnOpened == null)
        {
            m_OnOpened = new UnityEvent();
        }
        // Existing listeners are removed first, so each call replaces the callback rather than
        // adding another one.
        m_OnOpened.RemoveAllListeners();
        m_OnOpened.AddListener(iAction);
    }

    /// <summary>
    /// 閉じた時の時のイベント
    /// </summary>
    /// <param name="iAction"></param>
    public void setOnClosedEvent(UnityAction iAction)
    {
        if (m_OnClosed == null)
        {
            m_OnClosed = new UnityEvent();
        }
        m_OnClosed.RemoveAllListeners();
        m_OnClosed.AddListener(iAction);
    }

    /// <summary>
    /// タイトルの設定
    /// </summary>
    public void setTitle(string iTitle)
    {
        _title.text = iTitle;
    }

    /// <summary>
    /// メッセージタイトルの設定
    /// </summary>
    public void setMessageTitle(string iMessageTitle)
    {
        _messageTitle.text = iMessageTitle;
    }

    /// <summary>
    /// メッセージの設定
    /// </summary>
    public void setMessage(string iMessage)
    {
        _message.text = iMessage;
        // Both texts get the message, so it appears in whichever area open activates.
        _scrollableMessage.text = iMessage;
    }

    /// <summary>
    /// メッセージタイプの設定
    /// </summary>
    public void setMessageType(MessageType iMessageType)
    {
        _messageType = iMessageType;
    }
    #region Open/Close
    /// <summary>
    /// ポップアップを開く
    /// </summary>
    public virtual void open()
    {
        // Area visibility follows _messageType at open time; changing the type later has no effect
        // until the next open.
        if (_simpleMessageArea != null)
        {
            _simpleMessageArea.gameObject.SetActive(_messageType == MessageType.Simple);
        }

        if (_scrollableMessageArea != null)
        {
            _scrollableMessageArea.gameObject.SetActive(_messageType == MessageType.Scrollable);
        }
        // The object must be active before the coroutine starts, because Unity cannot start a
        // coroutine on an inactive GameObject.
        this.gameObject.SetActive(true);
        m_Animator.SetTrigger(ANIMATOR_TRIGGER_OPEN);
        StartCoroutine(waitAnimationEnd(CLIP_POPUP_OPEN, delegate () {
            onOpenAnimationEnd(this);
        }));
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
    public virtual void close()
    {
        m_Animator.SetTrigger(ANIMATOR_TRIGGER_CLOSE);
        StartCoroutine(waitAnimationEnd(CLIP_POPUP_CLOSE, delegate () {
            onCloseAnimationEnd(this);
        }));
    }

    /// <summary>
    /// 開く
    /// </summary>
    protected virtual void onOpenAnimationEnd(Object obj)
    {
        // Calls whose argument is not this popup are ignored.
        if (obj == null || !obj.Equals(this)) return;

        if (m_OnOpened != null)
        {
            m_OnOpened.Invoke();
        }

        if (m_MessageScrollRect != null)
        {
            // 1 is the top of the scroll range.
            m_MessageScrollRect.verticalNormalizedPosition = 1f;
        }
    }

	/// <summary>
	/// 閉じる
	/// </summary>
    protected virtual void onCloseAnimationEnd(Object obj)
    {
        if (obj == null || !obj.Equals(this)) return;

        if (m_OnClosed != null)
        {
            m_OnClosed.Invoke();
        }
        // The object is deactivated only after the close clip has finished, so the animation plays
        // out.
        this.gameObject.SetActive(false);
    }
    #endregion
    #region Animation
    /// <summary>
    /// アニメーションのイベントを設定
    /// </summary>
    void setAnimationEvents()
    {
        AnimationClip[] clips = m_Animator.runtimeAnimatorController.animationClips;
        foreach (AnimationClip c in clips)
        {
            // Popup open animation clip.
            if (c.name == CLIP_POPUP_OPEN)
            {
                setAnimationEvent(c, "onOpenAnimationEnd");
            }

            // Popup close animation clip.
            if (c.name == CLIP_POPUP_CLOSE)
            {
                setAnimationEvent(c, "onCloseAnimationEnd");
            }
        }
    }

    /// <summary>
    /// アニメーションのイベントを設定
    /// </summary>
    void setAnimationEvent(AnimationClip iClip, string iFunctionName)
    {
        AnimationEvent animationEvent = new AnimationEvent();
        animationEvent.time = iClip.length;
        animationEvent.functionName = iFunctionName;
        animationEvent.objectReferenceParameter = this;

        iClip.AddEvent(animationEvent);
    }

    IEnumerator waitAnimationEnd(string iName, UnityAction iOnAnimationEnd)
    {
        // Waits one frame first so the trigger set just before can move the animator into the
        // clip's state; if that state has not been entered by then, the callback runs right away.
        yield return 0;
        // Keeps waiting while layer 0 is in the named state or moving into it, so a transition
        // still in progress is not taken as the end.
        while (m_Animator.GetCurrentAnimatorStateInfo(0).IsName(iName) || m_Animator.GetNextAnimatorStateInfo(0).IsName(iName))
        {
            yield return 0;
        }

        iOnAnimationEnd();
    }

	#endregion
}
