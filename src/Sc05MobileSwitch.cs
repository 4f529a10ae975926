/*
 * Runs the data transfer scene, where a user either issues an ID and password for this device or
 * enters one issued on another device. onInitialize loads three popup prefabs and reads the stored
 * user to pick which button group and notice to show. Button clicks go through onClickBtnToButton
 * to a confirmation popup, the ID input popup or the mailer. Confirmed actions call saveData with
 * API type 0 (issue), 1 (cancel) or 2 (transfer), and saveApiFinishedCoroutine maps the type and
 * return code to a display change, device registration or an error popup. m_popUpActionDelegate is
 * rebuilt for each confirmation popup, and m_IdIssuanceInputCtrl is set by the input popup and
 * read by saveData(2).
 */
using AWSSDK.Examples;
using VALVINOR;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 引継ぎ画面のScene
/// </summary>
public class Sc05MobileSwitch : SceneBase
{
    #region MEMBER

    /// <summary>
    /// カスタム用コモンモーダル
    /// </summary>
    private GameObject m_PopupCommonDG;
    
    /// <summary>
    /// サブタイトロル付きモーダル
    /// </summary>
    private GameObject m_PopupCommonSubTitleDG;

    /// <summary>
    /// ID入力モーダル
    /// </summary>
    private GameObject m_PopupCommonInputFieldDG;

    /// <summary>
    /// 引継ぎ実行モーダル
    /// </summary>
    private CommonDGPopupCtrl m_ResultSubTitlePopup;

    /// <summary>
    /// 引継ぎIDInputモーダル
    /// </summary>
    private CommonDGPopupCtrl m_ResultInputFieldPopup;

    /// <summary>
    /// 引継ぎIDInputError
    /// </summary>
    private CommonDGPopupCtrl m_ResultInputErrorPopup;

    /// <summary>
    /// 引継ぎIDInput
    /// </summary>
    private IdIssuanceInputCtrl m_IdIssuanceInputCtrl;

    /// <summary>
    /// 引継ぎ処理
    /// </summary>
    private MobileSwitchDataCtrl m_MobileSwitchDataCtrl;

    /// <summary>
    /// 引継ぎ情報
    /// </summary>
    private TUserVEntity m_TUserVEntity;

    /// <summary>
    /// 引継ぎUserId
    /// </summary>
    private int m_UserId;

    /// <summary>
    /// 引継ぎID
    /// </summary>
    private string mobile_switch_id;

    /// <summary>
    /// 言語
    /// </summary>
    private const string LANG = "Japanese";

    /// <summary>
    /// ID発行時注意文
    /// </summary>
    private const string BEFORWARNING = "この端末のゲームデータを引き継ぎたい場合は、\n「ID発行」ボタンを押してください。\n\n他の端末の引き継ぎを行う場合は、\n「ID入力」ボタンを押してください。\n\n※注意※\n1.引き継ぎIDの有効期限は、発行から1週間です。\n2.有償、無償にかかわらず、ぐでたまゴールドを\n所持している場合、異なるOSへの\n引き継ぎを行うことが出来ません。";

    /// <summary>
    /// ID入力時注意文
    /// </summary>
    private const string AFTERWARNING = "引き継ぎ先の端末で、\n引き継ぎID・パスワードを入力してください。\n\n※注意※\n1.引き継ぎIDの有効期限は、発行から1週間です。\n2.有償、無償にかかわらず、ぐでたまゴールドを\n所持している場合、異なるOSへの\n引き継ぎを行うことが出来ません。";

    /// <summary>
    /// アクション用モーダル
    /// </summary>
    private PopUpActionDelegate m_popUpActionDelegate;

    /// <summary>
    /// アクション用モーダルデリゲート
    /// </summary>
    private delegate void PopUpActionDelegate();

    /// <summary>
    /// After an ID is issued, saveApiFinishedCoroutine subscribes finishTokenApi to this object's
    /// onFCMFinish event and calls RegisterDevice.
    /// </summary>
    [SerializeField]
    private SNSExample m_SNSExample;

    /// <summary>
    /// ボタンオブジェクト群リスト
    /// </summary>
    [SerializeField]
    private List<GameObject> _boxButtonObjects;

    /// <summary>
    /// ID発行ボタン
    /// </summary>
    [SerializeField]
    private Button _buttonIssueId;

    /// <summary>
    /// テキストdescription
    /// </summary>
    [SerializeField]
    private Text _textDescription;

    /// <summary>
    /// テキスト引継ぎナンバー
    /// </summary>
    [SerializeField]
    private Text _textInheritanceNumber;

    /// <summary>
    /// テキストパスワード
    /// </summary>
    [SerializeField]
    private Text _textPasswordNumber;

    /// <summary>
    /// ポップアップ
    /// </summary>
    [SerializeField]
    private PopupCtrl _popupCtrl;

    #endregion

    #region Init&Terminate

    /*!
     * @brief 初期化処理
     * @param none
     * @return none
     */
    protected override IEnumerator onInitialize()
    {
        // The user may be null, in which case the issue button stays disabled and no ID is shown.
        m_TUserVEntity = new UserDataCtrl().getUser();
        _popupCtrl = SceneCtrl.GetInstance()._sharedUI._popupCtrl;
        m_MobileSwitchDataCtrl = MobileSwitchDataCtrl.Instance;

        // カスタム用コモンモーダル
        ResourceRequest request = null;
        // All three prefabs must finish loading before any popup method is used, because each one
        // instantiates one of these fields.
        request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return request;
        m_PopupCommonDG = request.asset as GameObject;

        request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonSubTitleDG);
        yield return request;
        m_PopupCommonSubTitleDG = request.asset as GameObject;

        request = Resources.LoadAsync<GameObject>(ResourcePath.mobileSwitch._idInputDetail);
        yield return request;
        m_PopupCommonInputFieldDG = request.asset as GameObject;

        if (m_TUserVEntity != null)
        {
            m_UserId = m_TUserVEntity.user_id;

            // Any value other than the empty string, null included, takes the issued branch and
            // shows the stored ID and password.
            if (m_TUserVEntity.mobile_switch_id != string.Empty)
            {
                switchingAlreadyPattern();
            }
            else
            {
                _textDescription.text = BEFORWARNING;
            }
            // The issue button is disabled while the tutorial is running.
            _buttonIssueId.interactable = !SceneCtrl.GetInstance()._isTutorial;
        }
        else
        {
            _textDescription.text = BEFORWARNING;
            _buttonIssueId.interactable = false;
        }
    }

    /*!
     * @brief 終了処理
     * @param none
     * @return none
     */
    protected override IEnumerator onTerminate()
    {
        return base.onTerminate();
    }

    #endregion

    #region MemberFunction

    /// <summary>
    /// サーバーにデータセットをするコルーチン
    /// </summary>
    private IEnumerator saveData(int iApiType)
    {
        // Type 2 sends the ID and password typed into the input popup, so m_IdIssuanceInputCtrl
        // must already be set by createIdInputPopup; types 0 and 1 send empty strings.
        if (iApiType == 2)
        {
            Debug.Log("引き継ぎ実行！！！");
            yield return m_MobileSwitchDataCtrl.saveAsync(m_UserId, LANG, iApiType, m_IdIssuanceInputCtrl.InputFieldIdText, m_IdIssuanceInputCtrl.InputFieldPasswordText, saveApiFinishedCoroutine);
        }
        else
        {
            yield return m_MobileSwitchDataCtrl.saveAsync(m_UserId, LANG, iApiType, string.Empty, string.Empty, saveApiFinishedCoroutine);
        }
    }

    /// <summary>
    /// ID発行済みの場合に
    /// </summary>
    private void switchingAlreadyPattern()
    {
        // Index 0 is the group shown before an ID is issued and index 1 the group shown after; the
        // list needs at least two entries.
        _boxButtonObjects[0].gameObject.SetActive(false);
        _boxButtonObjects[1].gameObject.SetActive(true);
        _textDescription.text = AFTERWARNING;
        _textInheritanceNumber.text = m_TUserVEntity.mobile_switch_id;
        _textPasswordNumber.text = m_TUserVEntity.mobile_switch_pass;
    }

    /// <summary>
    /// ID未発行の場合に
    /// </summary>
    private void switchingNotyetPattern()
    {
        _boxButtonObjects[0].gameObject.SetActive(true);
        _boxButtonObjects[1].gameObject.SetActive(false);
        _textDescription.text = BEFORWARNING;
    }

    /// <summary>
    /// サーバー通信終わり
    /// </summary>
    private void saveApiFinishedCoroutine(int iReturnCD, int iApiType)
    {
        // Example: type 0 with code 0 registers the device, then finishTokenApi switches the
        // display; code 1 opens error popup 4; any other code opens 9. Types 4, 5 and 9 all get
        // the generic error title.
        switch (iApiType)
        {
            case 0:
                if (iReturnCD == 0)
                {
                    // The handler is added on every successful issue and never removed here.
                    m_SNSExample.onFCMFinish += finishTokenApi;
                    m_SNSExample.RegisterDevice();
                }
                else if (iReturnCD == 1)
                {
                    createIdInputErrorPopup(4);
                }
                else
                {
                    createIdInputErrorPopup(9);
                }
                break;
            case 1:
                if (iReturnCD == 0)
                {
                    // The confirmation action for type 1 has already called
                    // switchingNotyetPattern, so this repeats the same button switch once the
                    // server confirms.
                    _boxButtonObjects[0].gameObject.SetActive(true);
                    _boxButtonObjects[1].gameObject.SetActive(false);
                }
                else if (iReturnCD == 1)
                {
                    createIdInputErrorPopup(5);
                }
                else
                {
                    createIdInputErrorPopup(9);
                }
                break;
            case 2:
                if (iReturnCD == 0)
                {
                    // Transfer success opens the completion popup, whose OK restarts at the splash
                    // scene.
                    createResultPopup(4);
                }
                else
                {
                    // エラーを吐く
                    createIdInputErrorPopup(iReturnCD);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// トークンの取得が終わった時(終了時に呼ばれるコールバック)
    /// </summary>
    private void finishTokenApi(int iReturnCd)
    {
        switch (iReturnCd)
        {
            case 0:
                Debug.Log("Successful acquisition of token");
                break;
            case 1:
                Debug.LogWarning("Server Error");
                break;
            case 2:
                Debug.LogWarning("Token Error");
                break;
            default:
                break;
        }

        // The display switches to the issued state whatever the token result was.
        setStart();
    }

    /// <summary>
    /// ID発行後の表示に切り替える
    /// </summary>
    private void setStart()
    {
        _boxButtonObjects[0].gameObject.SetActive(false);
        _boxButtonObjects[1].gameObject.SetActive(true);
        _textDescription.text = AFTERWARNING;
        // The user is read again here, not taken from m_TUserVEntity, so the ID and password just
        // written after issuing are shown.
        _textInheritanceNumber.text = new UserDataCtrl().getUser().mobile_switch_id;
        _textPasswordNumber.text = new UserDataCtrl().getUser().mobile_switch_pass;
    }

    /// <summary>
    /// 結果Popup作成
    /// </summary>
    private void createResultPopup(int iType)
    {
        string popUpName = string.Empty;
        string subTitle = string.Empty;
        string messageText = string.Empty;
        string btnOKText = string.Empty;

        // Cleared so each popup starts a new invocation list instead of adding to the last one.
        if (m_popUpActionDelegate != null)
        {
            m_popUpActionDelegate = null;
        }

        // ポップアップ
        if (m_ResultSubTitlePopup != null)
            Destroy(m_ResultSubTitlePopup.gameObject);

        // Each call destroys the previous confirmation popup and creates a new one from the
        // subtitle prefab.
        m_ResultSubTitlePopup = Instantiate(m_PopupCommonSubTitleDG).GetComponent<CommonDGPopupCtrl>();
        string logName = string.Empty;
        switch (iType)
        {
            case 0:
                AppCtrl.sendAnalyticsLog("MOBILE_SWITCH", "ISSUE_ID", string.Empty);
                popUpName = "IdIssuanceDGPopup";
                subTitle = "ID発行";
                messageText = "引き継ぎID・パスワードを発行します。\nよろしいですか？";
                btnOKText = "はい";
                m_ResultSubTitlePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
                // On accept the popup closes first, then the issue request starts.
                m_popUpActionDelegate = new PopUpActionDelegate(m_ResultSubTitlePopup.close);
                m_popUpActionDelegate += new PopUpActionDelegate(createIdIssuance);
                logName = "MOBILE_SWITCH_ISSUE_DIALOG";
                break;
            case 1:
                AppCtrl.sendAnalyticsLog("MOBILE_SWITCH", "SUSPEND", string.Empty);
                popUpName = "IdIssuanceCancelDGPopup";
                subTitle = "引き継ぎ中止";
                messageText = "引き継ぎを中止して、\nこの端末で引き続きプレイしますか？";
                btnOKText = "はい";
                m_ResultSubTitlePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
                // Cancel starts the delete request, then resets the buttons and closes the popup,
                // all before the server replies.
                m_popUpActionDelegate = new PopUpActionDelegate(deleteIdIssuance);
                m_popUpActionDelegate += new PopUpActionDelegate(switchingNotyetPattern);
                m_popUpActionDelegate += new PopUpActionDelegate(m_ResultSubTitlePopup.close);
                logName = "MOBILE_SWITCH_SUSPEND_DIALOG";
                break;
            case 2:
                AppCtrl.sendAnalyticsLog("MOBILE_SWITCH", "COPY_ID", string.Empty);
                popUpName = "IdCopyDGPopup";
                subTitle = "引き継ぎIDコピー";
                messageText = "引き継ぎIDをクリップボードに\nコピーしました。";
                btnOKText = "OK";
                // The copy happens when the popup is built, not when OK is pressed.
                new ClipBoardCtrl().exportString(_textInheritanceNumber.text);
                m_ResultSubTitlePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
                m_popUpActionDelegate = new PopUpActionDelegate(m_ResultSubTitlePopup.close);
                logName = "MOBILE_SWITCH_COPY_ID_DIALOG";
                break;
            case 3:
                AppCtrl.sendAnalyticsLog("MOBILE_SWITCH", "COPY_PASSWD", string.Empty);
                popUpName = "PasswordCopyDGPopup";
                subTitle = "パスワードコピー";
                messageText = "パスワードをクリップボードに\nコピーしました。";
                btnOKText = "OK";
                new ClipBoardCtrl().exportString(_textPasswordNumber.text);
                m_ResultSubTitlePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
                m_popUpActionDelegate = new PopUpActionDelegate(m_ResultSubTitlePopup.close);
                logName = "MOBILE_SWITCH_COPY_PASSWD_DIALOG";
                break;
            case 4:
                AppCtrl.sendAnalyticsLog("MOBILE_SWITCH", "INPUT_ID", string.Empty);
                popUpName = "IdIssuanceFinishDGPopup";
                subTitle = "引き継ぎ完了";
                messageText = "引き継ぎが完了しました。\nゲームを再起動します。";
                btnOKText = "タイトルへ";
                // 初回フラグをfalseにする
                VALVINOR.PlayerPrefsManagement.SaveData.GetInstance().set(Sc03Title.Instance._prefix, Sc03Title.Instance._keyFL, false);
                // Writes the first-launch flag, which uses keys from Sc03Title.Instance, to disk
                // right away before the restart.
                PlayerPrefs.Save();

                SceneCtrl.GetInstance()._isFirst = true;
                m_ResultSubTitlePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
                // logName stays empty in this case, so no analytics log is sent when OK is
                // pressed.
                m_popUpActionDelegate = new PopUpActionDelegate(onClickBtnToSplash);
                break;
            default:
                break;
        }

        m_ResultSubTitlePopup.name = popUpName;
        m_ResultSubTitlePopup.gameObject.GetComponent<CommonSubTitleDGPopupCtrl>().SubTitle = subTitle;
        _popupCtrl.setParent(m_ResultSubTitlePopup.transform);
        m_ResultSubTitlePopup.setPanel(new Vector2(-160, 900f));
        m_ResultSubTitlePopup.setMessage(new Vector2(0, 10), new Vector2(-100, -380));
        m_ResultSubTitlePopup.setCansel(false);
        m_ResultSubTitlePopup.setTitle("ゲームデータ引き継ぎ");
        m_ResultSubTitlePopup.setMessage(messageText);
        m_ResultSubTitlePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        m_ResultSubTitlePopup.setMessageType(PopupBase.MessageType.Simple);
        m_ResultSubTitlePopup.setMessageArea(true);
        m_ResultSubTitlePopup.setMessageTxt(true);
        m_ResultSubTitlePopup.open();
        // Issue and cancel use accept and reject buttons; copy and completion use a single OK
        // button.
        if (iType == 0 ||
            iType == 1)
        {
            m_ResultSubTitlePopup.setAcceptButtonText(btnOKText);
            m_ResultSubTitlePopup.setOnAcceptEvent(delegate ()
            {
                if (!string.IsNullOrEmpty(logName))
                {
                    AppCtrl.sendAnalyticsLog(logName, "YES", string.Empty);
                }
                // Runs the actions chained for this popup, in the order they were added.
                m_popUpActionDelegate();
            });
            m_ResultSubTitlePopup.setRejectButtonText("いいえ");
            m_ResultSubTitlePopup.setOnRejectEvent(delegate ()
            {
                if (!string.IsNullOrEmpty(logName))
                {
                    AppCtrl.sendAnalyticsLog(logName, "NO", string.Empty);
                }
                // Rejecting only closes the popup; no request is made.
                m_ResultSubTitlePopup.close();
            });
        }
        else
        {
            m_ResultSubTitlePopup.setOnOKEvent(delegate ()
            {
                if (!string.IsNullOrEmpty(logName))
                {
                    AppCtrl.sendAnalyticsLog(logName, "OK", string.Empty);
                }
                m_popUpActionDelegate();
            });
            m_ResultSubTitlePopup.setOKButtonText(btnOKText);
        }
    }

    /// <summary>
    /// ID入力Popup作成
    /// </summary>
    private void createIdInputPopup()
    {
        // ポップアップ
        if (m_ResultInputFieldPopup != null)
            Destroy(m_ResultInputFieldPopup.gameObject);

        // The common popup hosts the input prefab as its content, and the input controller is
        // taken from that content.
        m_ResultInputFieldPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_ResultInputFieldPopup.name = "IDInputDGPopup";
        m_ResultInputFieldPopup.setPrefab(m_PopupCommonInputFieldDG);
        GameObject go = m_ResultInputFieldPopup.getPrefab();
        m_IdIssuanceInputCtrl = go.GetComponent<IdIssuanceInputCtrl>();
        // The input controller calls changeOkBtnInterractable when the fields change, which
        // toggles the OK button.
        m_IdIssuanceInputCtrl.changeInput(changeOkBtnInterractable);
        _popupCtrl.setParent(m_ResultInputFieldPopup.transform);
        m_ResultInputFieldPopup.setPanel(new Vector2(-160, 900f));
        m_ResultInputFieldPopup.setMessage(new Vector2(0, -40), new Vector2(-100, -480));
        m_ResultInputFieldPopup.setCansel(true);
        m_ResultInputFieldPopup.setTitle("引き継ぎID入力");
        m_ResultInputFieldPopup.setMessage(string.Empty);
        m_ResultInputFieldPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_ResultInputFieldPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ResultInputFieldPopup.setMessageType(PopupBase.MessageType.Simple);
        m_ResultInputFieldPopup.setMessageArea(true);
        m_ResultInputFieldPopup.setMessageTxt(true);
        m_ResultInputFieldPopup.open();
        m_ResultInputFieldPopup.setOnCanselEvent(delegate ()
        {
            AppCtrl.sendAnalyticsLog("MOBILE_SWITCH_INPUT_ID_DIALOG", "CLOSE", string.Empty);
            m_ResultInputFieldPopup.close();
        });
        m_ResultInputFieldPopup.setOnOKEvent(delegate ()
        {
            AppCtrl.sendAnalyticsLog("MOBILE_SWITCH_INPUT_ID_DIALOG", "DONE", string.Empty);
            checkOkBtnIdIssuance();
        });
        m_ResultInputFieldPopup.setOKButtonText("引き継ぎ");
        // OK starts disabled until the input callback enables it.
        m_ResultInputFieldPopup._btnOK.interactable = false;
    }

    /// <summary>
    /// ID入力Error用Popup作成
    /// </summary>
    private void createIdInputErrorPopup(int iErrorType)
    {
        // Types 1 and 2 use the ID input title; every other type uses the generic error title, and
        // the message is the same for all of them.
        string type = "引き継ぎエラー";
        switch (iErrorType)
        {
            case 1:
            case 2:
                type = "引き継ぎID入力";
                break;
            default:
                break;
        }

        // ポップアップ
        if (m_ResultInputErrorPopup != null)
            Destroy(m_ResultInputErrorPopup.gameObject);

        m_ResultInputErrorPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_ResultInputErrorPopup.name = "IDInputErrorDGPopup";
        _popupCtrl.setParent(m_ResultInputErrorPopup.transform);
        m_ResultInputErrorPopup.setPanel(new Vector2(-160, 800f));
        m_ResultInputErrorPopup.setMessage(new Vector2(0, 30), new Vector2(-100, -360));
        m_ResultInputErrorPopup.setCansel(false);
        m_ResultInputErrorPopup.setTitle(type);
        m_ResultInputErrorPopup.setMessage("引き継ぎIDに誤りがあります。\nIDをご確認の上、再度入力してください。" +
            "\n\n※注意事項※\n1.引き継ぎIDの有効期限は、発行から1週間です。\n2.有償、無償にかかわらず、\nぐでたまゴールドを" +
            "所持している場合、\n異なるOSへの引き継ぎを行うことが出来ません。");
        m_ResultInputErrorPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_ResultInputErrorPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ResultInputErrorPopup.setMessageType(PopupBase.MessageType.Simple);
        m_ResultInputErrorPopup.setMessageArea(true);
        m_ResultInputErrorPopup.setMessageTxt(true);
        m_ResultInputErrorPopup.open();
        m_ResultInputErrorPopup.setOnOKEvent(delegate ()
        {
            m_ResultInputErrorPopup.close();
        });
        m_ResultInputErrorPopup.setOKButtonText("OK");
    }

    /// <summary>
    /// ID入力のテキスト取得監視
    /// </summary>
    private void changeOkBtnInterractable(bool value)
    {
        // Called through the callback registered in createIdInputPopup, so it needs
        // m_ResultInputFieldPopup to exist.
        m_ResultInputFieldPopup._btnOK.interactable = value;
    }

    /// <summary>
    /// ID発行をしてサーバーにデータをセットして切り替えを行う
    /// </summary>
    private void createIdIssuance()
    {
        // Type 0 issues a new ID.
        StartCoroutine(saveData(0));
    }

    /// <summary>
    /// ID発行を削除してサーバーにデータをセットして切り替えを行う
    /// </summary>
    private void deleteIdIssuance()
    {
        // Type 1 cancels the issued ID.
        StartCoroutine(saveData(1));
    }

    /// <summary>
    /// OKボタンで引き継ぎIDが合っていたら引き継ぎ実行
    /// </summary>
    private void checkOkBtnIdIssuance()
    {
        // Type 2 runs the transfer with the typed ID and password.
        StartCoroutine(saveData(2));
    }

    #endregion

    #region PublicFunction

    /// <summary>
    /// アセットボタンクリック
    /// </summary>
    public void onClickBtnToButton(int iType)
    {
        // Values 0 to 3 open confirmation popups, 4 opens the ID input popup, 5 sends mail, and
        // any other value does nothing.
        switch (iType)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                createResultPopup(iType);
                break;
            case 4:
                createIdInputPopup();
                break;
            case 5:
                AppCtrl.sendAnalyticsLog("MOBILE_SWITCH", "SEND_MAIL", string.Empty);
                // The mail uses the ID and password as currently displayed, which are empty until
                // an ID has been issued.
                StartCoroutine(MailerCtrl.Instance.callMailer(m_UserId, 1, string.Empty, string.Empty, string.Empty, _textInheritanceNumber.text, _textPasswordNumber.text));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// タイトルへ行くためのボタンにアタッチ
    /// </summary>
    public void onClickBtnToTitle()
    {
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc03Title")._index);
    }

    /// <summary>
    /// スプラッシュへ行くためのボタンにアタッチ
    /// </summary>
    public void onClickBtnToSplash()
    {
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc01Splash")._index);
    }

    #endregion

    private void OnDestroy()
    {
        // ポップアップを削除中にオブジェクトが残ってしまう問題を一動作させる
        foreach (Transform postcard in _popupCtrl.transform)
        {
            // Destroys every child of the shared popup parent, including popups this scene did not
            // create; Destroy is deferred, so the child list does not change during the loop.
            Destroy(postcard.gameObject);
        }
    }
}
