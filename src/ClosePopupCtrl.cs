using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 閉じるボタン付きのポップアップのアクション機能
/// </summary>
public class ClosePopupCtrl : PopupBase {

    public enum ButtonType {
        Single,
        Double,
    }

    public bool _canselButton;                 //閉じるボタンの開閉
    [Space]
    public ButtonType _buttonType;             //ボタンの数の選択

    [Header("Cansel")]
    public Text _txtCansel;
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
    public void setOKButtonText(string iText) {
        _txtOK.text = iText;
    }

    /// <summary>
    /// 開く前にボタン(Double OK)のテキストを編集する
    /// </summary>
    /// <param name="iText">テキスト</param>
    public void setAcceptButtonText(string iText) {
        _txtAccept.text = iText;
    }

    /// <summary>
    /// 開く前にボタン(Double Cancel)のテキストを編集する
    /// </summary>
    /// <param name="iText">テキスト</param>
    public void setRejectButtonText(string iText) {
        _txtReject.text = iText;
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
    /// Sigle/Doubleボタンの切り替え
    /// </summary>
    /// <param name="iButtonType">ButtonTypeを設定する</param>
    public void setButtonType(ButtonType iButtonType) {
        _buttonType = iButtonType;
    }

    /// <summary>
    /// close Buttonの切り替え
    /// </summary>
    /// <param name="iCanselType">CanselButtonの有無</param>
    public void setCanselType(bool iCanselType) {
        _canselButton = iCanselType;
    }

    /// <summary>
    /// 開く前処理 各ボタンの追加
    /// </summary>
    public override void open() {
        // _badFlg is always true, so the cancel button shows exactly when _canselButton is true.
        bool _badFlg = true;
        // Single shows only OK, and Double shows only Accept and Reject; button types take effect
        // only when open is called.
        _btnOK.gameObject.SetActive(_buttonType == ButtonType.Single);
        _btnAccept.gameObject.SetActive(_buttonType == ButtonType.Double);
        _btnReject.gameObject.SetActive(_buttonType == ButtonType.Double);
        _btnCansel.gameObject.SetActive(_canselButton == _badFlg);
        base.open();
    }

    /// <summary>
    /// ボタンの追加
    /// </summary>
    /// <param name="iEvent">ボタンが押されたら実行する処理</param>
    /// <param name="iAction">ボタンの処理内容</param>
    private void setButtonEvent(UnityEvent iEvent, UnityAction iAction) {
        // Registering a handler replaces every earlier listener on that button, including close.
        iEvent.RemoveAllListeners();

        // A null action leaves only the close listener, or no listener at all if
        // _disableOnButtonClicked is false.
        if (iAction != null)
            iEvent.AddListener(iAction);

        // The close listener is added after the caller's action, so the action runs before the
        // popup closes.
        if (_disableOnButtonClicked)
            iEvent.AddListener(close);
    }
}
