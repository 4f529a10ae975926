/*
 * Configurable large popup: callers set the button layout, texts, click actions, panel and message
 * sizes and an optional embedded prefab, and open applies all of these in one pass before
 * PopupBase shows the popup. The setters only store values, so changes made after open take effect
 * on the next open. Message-area lookups follow the inherited _messageType and pick the simple or
 * scrollable area, and each button's handlers are rebuilt from scratch whenever its action is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using VALVINOR;

/// <summary>
/// 大きいPopupのサイズ指定EditorClass
/// </summary>
public class CommonDGPopupCtrl : PopupBase {

    public enum PrefabType {
        None,
        Little,
    }

    public enum ButtonType {
        None,
        Single,
        Double,
    }

    [Space]
    public PrefabType _prefabType;
    [Space]
    public ButtonType _buttonType;

    [Header("Scene Popup")]
    public GameObject m_ResPopup;
    [Header("BackGround")]
    public Image _background;
    /// <summary>
    /// Forced to true by open, so the background Image is always enabled when the popup opens.
    /// </summary>
    private bool _backgroundflg;
    [Header("PopupSize")]
    public RectTransform m_panel;
    public RectTransform m_message;
    //Panel
    /// <summary>
    /// Panel
    /// </summary>
    public Vector2 _panelSize = new Vector2(-160f, 1200f);
    //message
    /// <summary>
    /// MessageArea
    /// </summary>
    public Vector2 _messageSize = new Vector2(-80, -360);
    /// <summary>
    /// Messageの座標
    /// </summary>
    public Vector2 _messagePosition = new Vector2(0, 50);

    [Header("Cansel")]
    /// <summary>
    /// 閉じるボタン
    /// </summary>
    private bool _canselflg;
    public Button _btnCansel;

    [Header("Single")]
    public Text _txtOK;
    public Button _btnOK;

    [Header("Double")]
    public Text _txtAccept;
    public Button _btnAccept;
    public Text _txtReject;
    public Button _btnReject;

    [Space]
    public bool _disableOnButtonClicked = true;

    private PopupCtrl m_popupCtrl {
        get { return SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl; }
    }

    /// <summary>
    /// close button.
    /// </summary>
    private UnityEvent m_OnCanselClideked {
        get { return _btnCansel.onClick; }
    }

    /// <summary>
    /// single button.
    /// </summary>
    private UnityEvent m_OnOKClideked {
        get { return _btnOK.onClick; }
    }

    /// <summary>
    /// Accept button.
    /// </summary>
    private UnityEvent m_OnAcceptClideked {
        get { return _btnAccept.onClick; }
    }

    /// <summary>
    /// Reject button.
    /// </summary>
    private UnityEvent m_OnRejectClideked {
        get { return _btnReject.onClick; }
    }

    /// <summary>
    /// 開く前にボタン(single)のテキストを編集する
    /// </summary>
    /// <param name="iText">テキスト</param>
    public void setOKButtonText(string iText, bool ibool = false) {
        // When ibool is set, text longer than six characters is split after the sixth character
        // onto a second line, so "ABCDEFGHI" becomes "ABCDEF\nGHI"; text of six or fewer
        // characters, or any text with ibool false, is shown unchanged.
        if (ibool) {
            if (iText.Length > 6) {
                string txt = iText.Substring(0, 6);
                string txt2 = iText.Substring(6);
                _txtOK.text = string.Format("{0}\n{1}", txt, txt2);
            }
            else _txtOK.text = iText;
        }
        else _txtOK.text = iText;
    }

    /// <summary>
    /// 開く前にボタン(Double OK)のテキストを編集する
    /// </summary>
    /// <param name="iText">テキスト</param>
    public void setAcceptButtonText(string iText, bool ibool = false) {
        // Same six-character line split as setOKButtonText, applied to the accept label.
        if (ibool) {
            if (iText.Length > 6) {
                string txt = iText.Substring(0, 6);
                string txt2 = iText.Substring(6);
                _txtAccept.text = string.Format("{0}\n{1}", txt, txt2);
            }
            else _txtAccept.text = iText;
        }
        else _txtAccept.text = iText;
    }

    /// <summary>
    /// 開く前にボタン(Double Cancel)のテキストを編集する
    /// </summary>
    /// <param name="iText">テキスト</param>
    public void setRejectButtonText(string iText, bool ibool = false) {
        // Same split rule, applied to the reject label.
        if (ibool) {
            if (iText.Length > 6) {
                string txt = iText.Substring(0, 6);
                string txt2 = iText.Substring(6);
                _txtReject.text = string.Format("{0}\n{1}", txt, txt2);
            }
            else _txtReject.text = iText;
        }
        else _txtReject.text = iText;
    }

    /// <summary>
    /// Close Buttonのアクション追加
    /// </summary>
    /// <param name="iAction">アクションの登録</param>
    public void setOnCanselEvent(UnityAction iAction) {
        setButtonEvent(m_OnCanselClideked, iAction);
    }

    /// <summary>
    /// Single Buttonを押したときのアクション登録
    /// </summary>
    /// <param name="iAction">アクションの登録</param>
    public void setOnOKEvent(UnityAction iAction) {
        setButtonEvent(m_OnOKClideked, iAction);
    }

    /// <summary>
    /// Double　Acceptボタンを押したときのアクション登録
    /// </summary>
    /// <param name="iAction">アクションの登録</param>
    public void setOnAcceptEvent(UnityAction iAction) {
        setButtonEvent(m_OnAcceptClideked, iAction);
    }

    /// <summary>
    /// Double Cancelボタンを押したときのアクション登録
    /// </summary>
    /// <param name="iAction">アクションの登録</param>
    public void setOnRejectEvent(UnityAction iAction) {
        setButtonEvent(m_OnRejectClideked, iAction);
    }

    /// <summary>
    /// OKボタンに対するグレーアウト・カラーボタンの操作
    /// </summary>
    /// <param name="ibool">ON・OFFの操作</param>
    public void grayedOutOK(bool ibool) {

        // Both an Animator and an Image must be on the OK button. Greying out disables the Button
        // and its Animator, so neither clicks nor transitions override the 50% grey tint; passing
        // false restores white.
        Animator ani = _btnOK.GetComponent<Animator>();
        Image image_btn = _btnOK.GetComponent<Image>();

        _btnOK.enabled = !ibool;
        ani.enabled = !ibool;

        image_btn.color = !ibool ? Color.white : new Color(0.5f, 0.5f, 0.5f);
    }

    /// <summary>
    /// Prefabを直接変更させるためのPopupTypeの設定
    /// </summary>
    /// <param name="iPrefabType">PrefabTypeを設定する</param>
    public void setPrefabType(PrefabType iPrefabType) {
        _prefabType = iPrefabType;
    }

    /// <summary>
    /// Sigle/Doubleボタンの切り替え
    /// </summary>
    /// <param name="iButtonType">ButtonTypeを設定する</param>
    public void setButtonType(ButtonType iButtonType) {
        _buttonType = iButtonType;
    }

    public void setCansel(bool ibool) {
        _canselflg = ibool;
    }

    public void setMessageArea(bool ibool) {
        // Only the scrollable layout has a background Image to toggle; with a simple message this
        // does nothing.
        if (_messageType == MessageType.Scrollable) {
            Image _msgImage = _scrollableMessageArea.GetComponent<Image>();
            _msgImage.enabled = ibool;
        }
    }

    /// <summary>
    /// Shows or hides whichever message object matches the current message type.
    /// </summary>
    public void setMessageTxt(bool ibool) {
        if (_messageType == MessageType.Simple) {
            _message.gameObject.SetActive(ibool);
        }
        else if (_messageType == MessageType.Scrollable) {
            _scrollableMessage.gameObject.SetActive(ibool);
        }
    }
    /// <summary>
    /// PopupCtrlのOpen
    /// </summary>
    public override void open() {
        // The order matters: the background falls back to this object's Image before it is
        // enabled, and a Little prefab is reparented before the sizes are applied.
        _backgroundflg = true;
        if (_background == null) {
            _background = _background = transform.GetComponent<Image>();
        }
        if (_prefabType == PrefabType.Little) {
            setSceneObject();
        }
        _background.enabled = _backgroundflg;


        setSceneSize(_panelSize, _messagePosition, _messageSize);


        // Button visibility is derived from the stored flags at open time; ButtonType.None hides
        // the OK, accept and reject buttons.
        _btnCansel.gameObject.SetActive(_canselflg);
        _btnOK.gameObject.SetActive(_buttonType == ButtonType.Single);
        _btnAccept.gameObject.SetActive(_buttonType == ButtonType.Double);
        _btnReject.gameObject.SetActive(_buttonType == ButtonType.Double);
        base.open();
    }

    public override void close() {
        base.close();
    }

    /// <summary>
    /// ボタンの追加
    /// </summary>
    /// <param name="iEvent">ボタンが押されたら実行する処理</param>
    /// <param name="iAction">ボタンの処理内容</param>
    private void setButtonEvent(UnityEvent iEvent, UnityAction iAction) {

        // Clearing first means each setter call replaces the previous handlers instead of adding
        // to them. close is appended after the caller's action so it runs last, and a null action
        // leaves only close.
        iEvent.RemoveAllListeners();

        if (iAction != null)
            iEvent.AddListener(iAction);

        if (_disableOnButtonClicked)
            iEvent.AddListener(close);
    }

    /// <summary>
    /// Prefab化したものをあげる用のメソット。
    /// </summary>
    private void setSceneObject() {
        // Moves m_ResPopup under the message area for the current type; worldPositionStays is
        // false, so it keeps its local layout values.
        RectTransform m_messageSize = null;
        if (_messageType == MessageType.Simple) {
            m_messageSize = _simpleMessageArea;
        }
        else if (_messageType == MessageType.Scrollable) {
            m_messageSize = _scrollableMessageArea;
        }
        if (m_ResPopup != null) {
            m_ResPopup.transform.SetParent(m_messageSize, false);
        }
    }

    /// <summary>
    /// PopupのSizeを指定するEditorClass
    /// </summary>
    /// <param name="iPanel">Panelのサイズ</param>
    /// <param name="iMessagePos">Messageの座標</param>
    /// <param name="iMessageSize">Messageのサイズ</param>
    private void setSceneSize(Vector2 iPanel, Vector2 iMessagePos, Vector2 iMessageSize) {
        // m_message is reassigned to the active message area before sizing, so any value set in
        // the inspector is overwritten.
        if (_messageType == MessageType.Simple) {
            m_message = _simpleMessageArea;
        }
        else if (_messageType == MessageType.Scrollable) {
            m_message = _scrollableMessageArea;
        }
        m_panel.sizeDelta = iPanel;
        m_message.sizeDelta = iMessageSize;
        m_message.anchoredPosition = iMessagePos;

    }

    public void setPanel(Vector2 vector2) {
        _panelSize = vector2;
    }

    public void setMessage(Vector2 position, Vector2 size) {
        _messagePosition = position;
        _messageSize = size;
    }

    public void setPrefab(GameObject gameObject) {
        // Stores a fresh instance, not the object passed in; it is reparented into the popup only
        // when open runs with PrefabType.Little.
        m_ResPopup = GameObject.Instantiate(gameObject);
    }

    public GameObject getPrefab() {
        return m_ResPopup;
    }
}
