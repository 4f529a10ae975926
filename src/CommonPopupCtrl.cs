using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 小さいポップアップの指定
/// </summary>
public class CommonPopupCtrl : PopupBase {

    public enum ButtonType {
        Single,
        Double,
    }

    [Space]
    public ButtonType _buttonType;             //ボタンの数の選択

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
    /// 開く前処理 各ボタンの追加
    /// </summary>
    public override void open() {

        // Button visibility is decided only at open time, so setButtonType must be called before
        // open.
        _btnOK.gameObject.SetActive(_buttonType == ButtonType.Single);
        _btnAccept.gameObject.SetActive(_buttonType == ButtonType.Double);
        _btnReject.gameObject.SetActive(_buttonType == ButtonType.Double);
        base.open();
    }

    /// <summary>
    /// ボタンの追加
    /// </summary>
    /// <param name="iEvent">ボタンが押されたら実行する処理</param>
    /// <param name="iAction">ボタンの処理内容</param>
    private void setButtonEvent(UnityEvent iEvent, UnityAction iAction) {
        // Each set call replaces all earlier listeners on the button, and the close listener is
        // added after the caller's action.
        iEvent.RemoveAllListeners();

        if (iAction != null)
            iEvent.AddListener(iAction);

        if (_disableOnButtonClicked)
            iEvent.AddListener(close);
    }
}
