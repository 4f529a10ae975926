/*
 * Runs a tabbed popup, built on PopupBase, with an information page and a present page.
 * open(string) shows the popup, sets the OK, bulk-receive and toggle visibility from the current
 * type fields, and starts loadDataAsync. On first use, loadDataAsync adds InformationCtrl and
 * PresentCtrl to this object, then switches to the requested page. setPageCtrl flips tabs, pages
 * and present-only controls between the two types and starts the matching list load; the tab
 * buttons go through it. setOnOKEvent replaces the OK button's listeners wholesale and appends
 * close when _disableOnButtonClicked is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// IF/PT用ポップアップコントローラクラス
/// </summary>
public class IFPTViewPopupCtrl : PopupBase
{
    #region enum
    /// <summary>
    /// ポップアップのタイプ
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// With Single as the only value, the OK check in open is true for any defined value.
        /// </summary>
        Single  // OKボタンのみ
    }

    /// <summary>
    /// ポップアップのページのタイプ
    /// </summary>
    public enum PopupType
    {
        IFButton, //お知らせボタン
        PTButton  //プレゼントボタン
    }
    #endregion

    [Space]//────────
	public ButtonType m_buttonType;
    public PopupType m_popupType;

    private GameObject m_gameObject;
    private InformationCtrl informationCtrl;
    private PresentCtrl pressentCtrl;

    //-----------------------------------------------
    // Inspector.
    //-----------------------------------------------

    // OKボタン表示テキスト
    [Header("Single")]//────────
    public Text _txtOK;

    // OKボタン
    public Button _btnOK;

    //背景画像
    [Header("backGround")]//────────
    public Image _backgroundImg;
    /// <summary>
    /// Set true in open just before it is applied to the background image.
    /// </summary>
    bool _backgroundFlg;

    // スクロールビュー
    [Header("ScrollRect")]//────────
    public ScrollRect _scrollRectIF;
    public ScrollRect _scrollRectPT;

    //              IFのボタンとページ　　　　　　　　　　　　　　
    [Header("IFButton")]//────────

    //IFのボタン
    public RectTransform t_tabIF;   //上部ボタン
    public RectTransform b_tabIF;   //下部ボタン

    //IFのページ
    public RectTransform _ObjectIF; //ページ
    public RectTransform _parentIF; //ページ天井

    public GameObject _newIF;       //ボタンNew画像

    //              PTのボタンとページ　　　　　　　　　　　　　　
    [Header("PTButton")]//────────

    //PTのボタン
    public RectTransform t_tabPT;   //上部ボタン
    public RectTransform b_tabPT;   //下部ボタン

    //PTのページ
    public RectTransform _ObjectPT; //ページ
    public RectTransform _parentPT; //ページ天井

    public RectTransform _btnPT;     //プレゼント一括受け取りボタン
    public RectTransform _btnFadePT; //プレゼント一括受け取りボタンFade

    public GameObject _newPT;       //ボタンNew画像


    //              プレゼント受け取りのトグル
    [Header("PresentToggle")]//────────
    public GameObject m_presentObject;

    public Toggle m_presentToggle;
    /// <summary>
    /// Holds the value last passed to setPresentFlg or setPresentToggle; only setPresentFlg also
    /// moves the toggle.
    /// </summary>
    private bool m_presentflg;

    //-----------------------------------------------
    // Public variables.
    //-----------------------------------------------

    [Space]//────────

    public bool _disableOnButtonClicked = true;

    /// <summary>
    /// ダイアログが閉じれる状態にない時はダイアログを閉じれないようにするため、
    /// OnClickにCloseのメソッドをRemoveするのは不安。
    /// </summary>
    UnityEvent m_OnOKClideked
    {
        // Returns the OK button's own onClick, so setButtonEvent edits that event in place.
        get { return _btnOK.onClick; }
    }

    #region Events.
    /// <summary>
    /// OKのボタンテキスト設定
    /// </summary>
    /// <param name="iText"></param>
    public void setOKButtonText(string iText)
    {
        _txtOK.text = iText;
    }

    /// <summary>
    /// OKボタン押下時のイベント処理設定
    /// </summary>
    /// <param name="iAction">OKボタン押下時のイベント</param>
    public void setOnOKEvent(UnityAction iAction)
    {
        setButtonEvent(m_OnOKClideked, iAction);
    }

    /// <summary>
    ///  ポップアップのタイプ設定
    /// </summary>
    /// <param name="iButtonType">ボタン種別</param>
    public void setButtonType(ButtonType iButtonType)
    {
        m_buttonType = iButtonType;
    }

    /// <summary>
    ///  NEW画像表示/非表示
    /// </summary>
    /// <param name="ibool">表示するかどうか</param>
    public void setInformationNew(bool ibool)
    {
        _newIF.SetActive(ibool);
    }

    /// <summary>
    ///  NEW画像表示/非表示
    /// </summary>
    /// <param name="ibool">表示するかどうか</param>
    public void setPresentNew(bool ibool)
    {
        _newPT.SetActive(ibool);
    }

    public void setPresentFlg(bool ibool)
    {
        m_presentflg = ibool;
        // Setting isOn to a new value fires onValueChanged, which reaches onClickBtnToToggle once
        // loadDataAsync has added that listener.
        m_presentToggle.isOn = m_presentflg;
    }

    #endregion
    #region virtual.

    /// <summary>
    /// 引数で指定された内容でダイアログを表示
    /// </summary>
    /// <param name="iViewType">表示するページ("IF" または "PT")</param>
    public void open(string iViewType)
    {

        _backgroundFlg = true;
        base.open();
        _backgroundImg.enabled = _backgroundFlg;
        // These use m_popupType as it was before the load; setPageCtrl sets the same objects again
        // for the requested page.
        _btnOK.gameObject.SetActive(m_buttonType == ButtonType.Single);
        _btnPT.gameObject.SetActive(m_popupType == PopupType.PTButton);
        m_presentObject.gameObject.SetActive(m_popupType == PopupType.PTButton);


        // Started by name; the string overload passes iViewType as its one argument.
        StartCoroutine("loadDataAsync", iViewType);
    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    public override void close()
    {
        base.close();
    }
#endregion

    #region loadDataAsync

    /// <summary>
    /// 画像読み込み
    /// </summary>
    private IEnumerator loadDataAsync(string iViewType)
    {

        //コントローラが未生成なら生成する
        if (informationCtrl == null || pressentCtrl == null)
        {
            gameObject.transform.SetParent(transform,false);
            // Both components are added to this GameObject on the first load; later opens reuse
            // them.
            informationCtrl = gameObject.AddComponent<InformationCtrl>();
            pressentCtrl = gameObject.AddComponent<PresentCtrl>();
        }
        

        //プレゼントの受け取りチェックボックス
        m_presentToggle.onValueChanged.RemoveListener(onClickBtnToToggle);
        // Removing before adding keeps one toggle listener across repeated opens.
        m_presentToggle.onValueChanged.AddListener(onClickBtnToToggle);

        //リストを取得して表示する
        if (iViewType == "IF")
        {
            // A view string other than "IF" or "PT" leaves the page as it was.
            setPageCtrl(PopupType.IFButton);
        }
        else if (iViewType == "PT")
        {
            setPageCtrl(PopupType.PTButton);

        }

        // All the work happens before this single yield, in the first frame.
        yield return null;
    }
    #endregion

    #region private methods.
    /// <summary>
    /// ボタン押下時のイベント処理の設定
    /// </summary>
    /// <param name="iEvent">ボタン生イベント</param>
    /// <param name="iAction">ボタン押下時に実行されるイベント</param>
    private void setButtonEvent(UnityEvent iEvent, UnityAction iAction)
    {
        // Removes every earlier listener, including any added elsewhere. A null action leaves only
        // close, or nothing when _disableOnButtonClicked is false.
        iEvent.RemoveAllListeners();
        if (iAction != null)
        {
            iEvent.AddListener(iAction);
        }
        if (_disableOnButtonClicked)
        {
            // close is added after the action, so UnityEvent runs the action first.
            iEvent.AddListener(close);
        }

    }

    private void setScrollerPosition(ScrollRect iScrollRect)
    {
        // A normalized position of 1 is the top of a vertical ScrollRect.
        iScrollRect.verticalNormalizedPosition = 1;
    }

    public void setPresentToggle(bool ibool)
    {
        m_presentflg = ibool;
    }
    #endregion

    #region publicSetUp

    //プレゼントとインフォを選択
    //PresentToggle.cs
    public void setPageCtrl(PopupType iPopupType)
    {
        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", string.Empty);

        m_popupType = iPopupType;
        
        // The top tab shows the active page and the bottom tab the other; for example, PTButton
        // shows t_tabPT and b_tabIF.
        t_tabIF.gameObject.SetActive(m_popupType == PopupType.IFButton);
        t_tabPT.gameObject.SetActive(m_popupType == PopupType.PTButton);
        b_tabIF.gameObject.SetActive(m_popupType == PopupType.PTButton);
        b_tabPT.gameObject.SetActive(m_popupType == PopupType.IFButton);

        _ObjectIF.gameObject.SetActive(m_popupType == PopupType.IFButton);
        _ObjectPT.gameObject.SetActive(m_popupType == PopupType.PTButton);
        _btnPT.gameObject.SetActive(m_popupType == PopupType.PTButton);
        m_presentObject.gameObject.SetActive(m_popupType == PopupType.PTButton);

        if (m_popupType == PopupType.IFButton)
        {
            // Relies on the controllers created in loadDataAsync. Each switch reloads the list and
            // scrolls to the top, even when the same tab is chosen again.
            informationCtrl.SetParent(_parentIF);
            StartCoroutine(informationCtrl.loadNoticeList());

            setScrollerPosition(_scrollRectIF);
        }
        else
        {
            pressentCtrl.setParent(_parentPT);
            StartCoroutine(pressentCtrl.loadList());

            setScrollerPosition(_scrollRectPT);

        }
    }

    //PresentCtrl.cs でを呼ぶ
    public void setPresentGift(bool ibool)
    {
        // Switches off the Button component itself and shows the fade overlay while it is off.
        Button button = _btnPT.GetComponent<Button>();
        button.enabled = ibool;
        _btnFadePT.gameObject.SetActive(!ibool);
    }

    #endregion

    #region ButtonEvent

    public void onClickBtnToIF()
    {
        setPageCtrl(PopupType.IFButton);
    }

    public void onClickBtnToPT()
    {
        setPageCtrl(PopupType.PTButton);
    }

    //プレゼント一括受け取りボタン
    public void onClickBtnToAllPresent()
    {
        StartCoroutine(pressentCtrl.getAllPresentBox());
    }

    //プレゼントボタンのトグル
    public void onClickBtnToToggle(bool iIsOn)
    {
        // Runs on every value change, whether the toggle turns on or off.
        StartCoroutine(pressentCtrl.setFrendButton() );
    }

    #endregion
}
