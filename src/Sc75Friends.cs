/*
 * Runs the friends screen, whose four tabs list friends, requests sent, requests received and
 * search results. Each tab is loaded by readData, which waits for FriendsDataCtrl to fetch one
 * list and then has createTab build a bar per entry under that tab's content object. Bar buttons
 * open a confirmation popup, and its OK button starts saveData. When the save callback arrives,
 * the screen shows a result popup and rebuilds the affected tab. m_SaveType and
 * m_SaveBoxContentObject hold which tab is on screen and which container deleteContent must clear,
 * and the tab toggles stay disabled while a load is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DeepCopy;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// フレンド画面
/// </summary>
public class Sc75Friends : SceneBase
{
    /// <summary>
    /// Values run LIST=0 to SEARCH=3 and double as indexes into _contentsObjects and into each
    /// bar's _buttonObjectList, so the inspector arrays must follow this order.
    /// </summary>
    private enum GetApiType
    {
        LIST,
        APPLYING,
        UNAPPROVED,
        SEARCH,
    }

    private enum ModalType
    {
        RELEASE,
        CANCELLATION,
        UNAPPROVED,
        APPLICATION,
    }

    /// <summary>
    /// Identifies the update request passed to saveAsyc and getDetails; CANCELLATION is 0 and
    /// RELEASE is 4.
    /// </summary>
    private enum UpdateApiType
    {
        CANCELLATION,
        APPLICATION,
        APPROVAL,
        REJECTION,
        RELEASE,
        DIFFERENTIATE,
        NONE,
    }

    #region メンバ変数

    private GameObject m_PopupCommonDG;                  // ポップアップ
    private GameObject m_SendFriendsDetail;              // フレンド送信詳細
    private CommonDGPopupCtrl m_SendFriendsPopup;        // 送信ポップアップ
    private CommonDGPopupCtrl m_ResultPopup;             // リザルトポップアップ

    private SendFriendslCtrl m_SendFriendslCtrl;         //送信詳細管理

    /// <summary>
    /// Shared data source; its cached lists are read by createTab after each load completes.
    /// </summary>
    private FriendsDataCtrl m_FriendsDataCtrl;

    private int m_UserId;                               // ユーザーID
    /// <summary>
    /// Starts at 0 (LIST) and is set by createTab or changeTab; changeTab compares against it to
    /// skip reloading the tab already shown.
    /// </summary>
    private int m_SaveType;                             // タブ状態保存
    /// <summary>
    /// The container whose children deleteContent destroys; it is null after a clear until
    /// createTab assigns the next tab's container.
    /// </summary>
    private GameObject m_SaveBoxContentObject;          // 生成Obj保存

    private GameObject m_ResPopup;                       // フレンド用ポップアップ
    private GameObject m_ResBar;                         // バー用プレハブ

    #endregion

    #region インスペクタ参照

    /// <summary>
    /// One content container per tab, indexed by GetApiType value.
    /// </summary>
    [SerializeField]
    private GameObject[] _contentsObjects;      // コンテンツ
    [SerializeField]
    private Toggle[] _tabButtonObjects;         // タブ移動用
    [SerializeField]
    private Button _searchButton;               // フレンド検索用ボタン
    [SerializeField]
    private Scrollbar[] _contentsSliders;       // スクロールバー
    [SerializeField]
    private InputField _textInputField;         // テキスト入力
    /// <summary>
    /// Index 0 is the empty message for the requests-sent tab and index 1 for the requests-received
    /// tab.
    /// </summary>
    [SerializeField]
    private GameObject[] _textNotFriends;       // フレンド申請などのメッセージ表示
    [SerializeField]
    private Text _textHaveFriendsStamp;         // フレンドスタンプ表示
    [SerializeField]
    private PopupCtrl _popupCtrl;

    #endregion

    #region SceneBaseオーバーライドメソッド

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Start
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// シーン遷移時のコールバック
    /// </summary>
    protected override IEnumerator onTerminate()
    {
        return base.onTerminate();
    }

    /// <summary>
    /// シーンデータの読み込み
    /// </summary>
    protected override IEnumerator onInitialize()
    {
        // ユーザー情報を取得
        m_UserId = new UserDataCtrl().getUser().user_id;
        // Shows the user's friend stamp count as "×" followed by the number, e.g. "×3".
        _textHaveFriendsStamp.text = "×" + new UserDataCtrl().getUser().friend_stamp_num.ToString();
        m_FriendsDataCtrl = FriendsDataCtrl.Instance;

        // Popups are parented under this shared container, and OnDestroy clears it.
        _popupCtrl = VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;

        // プレハブ
        ResourceRequest aRequestPopupCommondDG;
        // The three prefabs are loaded one after another, and each yield waits for its request to
        // finish before the asset is read below.
        aRequestPopupCommondDG = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return aRequestPopupCommondDG;

        ResourceRequest aRequestFriendsDetail;
        aRequestFriendsDetail = Resources.LoadAsync<GameObject>(ResourcePath.friends._sendFriendsDetail);
        yield return aRequestFriendsDetail;

        ResourceRequest aBarRequest;
        aBarRequest = Resources.LoadAsync<GameObject>(ResourcePath.friends._bar);
        yield return aBarRequest;

        //フレンドポップアップ
        m_PopupCommonDG = aRequestPopupCommondDG.asset as GameObject;
        m_SendFriendsDetail = aRequestFriendsDetail.asset as GameObject;
        m_ResBar = aBarRequest.asset as GameObject;

        // Tabs stay locked until createTab re-enables them at the end of the first build. The LIST
        // load is started as a separate coroutine, so initialization does not wait for the list.
        enabledButton(false);

        // リスターデータ読み込み
        StartCoroutine(readData((int)GetApiType.LIST, string.Empty));
    }

    #endregion

    #region 読み込み・保存

    /// <summary>
    /// データの取得
    /// </summary>
    private IEnumerator readData(int iTabType, string iFriendUserName)
    {
        // Each branch waits for the matching FriendsDataCtrl load, which calls
        // postApiFinishedCoroutine when it finishes; an unknown tab value skips the load and goes
        // straight to createTab.
        switch (iTabType)
        {
            case (int)GetApiType.LIST:
                yield return m_FriendsDataCtrl.loadAsyncList(m_UserId, iFriendUserName, (int)GetApiType.LIST, postApiFinishedCoroutine);
                break;
            case (int)GetApiType.APPLYING:
                yield return m_FriendsDataCtrl.loadAsyncRequest(m_UserId, iFriendUserName, (int)GetApiType.APPLYING, postApiFinishedCoroutine);
                break;
            case (int)GetApiType.UNAPPROVED:
                yield return m_FriendsDataCtrl.loadAsyncPending(m_UserId, iFriendUserName, (int)GetApiType.UNAPPROVED, postApiFinishedCoroutine);
                break;
            case (int)GetApiType.SEARCH:
                yield return m_FriendsDataCtrl.LoadAsyncSearch(m_UserId, iFriendUserName, (int)GetApiType.SEARCH, postApiFinishedCoroutine);
                break;
        }

        // Runs only after the load coroutine has finished, so the getters in createTab return the
        // freshly fetched lists.
        createTab(iTabType);
    }

    /// <summary>
    /// データの保存
    /// </summary>
    private IEnumerator saveData(int iApiType, int iFriendUserId)
    {
        //自分のIDであれば
        if (m_UserId == iFriendUserId)
        {
            // Acting on the user's own ID is refused with an error log, and no request or result
            // popup follows.
            Debug.LogError("MySelf!!");
            yield break;
        }

        // requestApiFinishedCoroutine receives the return code and refreshes the screen when the
        // save completes.
        yield return m_FriendsDataCtrl.saveAsyc(iApiType, m_UserId, iFriendUserId, requestApiFinishedCoroutine);
    }

    #endregion

    #region プレファブ生成

    /// <summary>
    /// タブ生成
    /// </summary>
    /// <param name="iTabType">タブ番号</param>
    private void createTab(int iTabType)
    {
        // Reassigned for each entry; the button helpers below take the current value as a
        // parameter so that every bar keeps its own entry.
        BaseCopy.Friends sendantItemList = new BaseCopy.Friends();
        // Later clearing through deleteContent targets this container.
        m_SaveBoxContentObject = _contentsObjects[iTabType];
        m_SaveType = iTabType;

        // The listener lambda closes over the lists parameter rather than sendantItemList, so
        // clicking a bar later acts on the entry it was built with, not the loop's last entry.
        System.Action<Button, int, BaseCopy.Friends> atonSet = (Button button, int apiType, BaseCopy.Friends lists) =>
        {
            button.onClick.AddListener(() =>
            {
                onClickBtnContent(apiType, lists);
            });
        };

        // Sends a DIFFERENTIATE save for the given friend ID without a confirmation popup.
        System.Action<Button, int> atonFriendDifferentiateSet = (Button button, int iFriendUserId) =>
        {
            button.onClick.AddListener(() =>
            {
                onClickBtnFriendDifferentiate(iFriendUserId);
            });
        };
    
        switch (iTabType)
        {
            #region フレンド一覧
            case (int)GetApiType.LIST:
                // Each friend bar shows button group 0, with release and differentiate actions.
                List<TUserFriendListVEntity> iFriendsList = m_FriendsDataCtrl.getFriendsList();

                foreach (var data in iFriendsList)
                {
                    bool iIsHide = false;
                    /*내가 받은 list 복사*/
                    sendantItemList = BaseCopy.FriendListCopy(data.user_id, data.friend_user_id, data.comment, data.avatar_cd,
                        data.friend_user_name, data.inquiry_id, data.stage_no, data.star_total_num, data.push_life_type);

                    GameObject iBarPrefab = createPrefab(m_SaveBoxContentObject, m_ResBar);
                    FriendBarCtrl iFriend = iBarPrefab.gameObject.GetComponent<FriendBarCtrl>();
                    iFriend._buttonObjectList[0].gameObject.SetActive(true);

                    // An entry whose friend ID is the user's own gets both buttons disabled and is
                    // passed to the bar with the hide flag set.
                    if (m_UserId == sendantItemList.friend_user_id)
                    {
                        iIsHide = true;
                        iFriend._buttonCancellation.interactable = false;
                        iFriend._buttonDifferentiate.interactable = false;
                    }
                    else
                    {
                        atonSet(iFriend._buttonCancellation, (int)UpdateApiType.RELEASE, sendantItemList);
                        atonFriendDifferentiateSet(iFriend._buttonDifferentiate, sendantItemList.friend_user_id);
                    }

                    // Fills the bar's display from the copied entry; iIsHide is true only for the
                    // user's own entry.
                    iFriend.createContentDetails(iBarPrefab, sendantItemList, iTabType, iIsHide);
                }
                break;
            #endregion
            #region フレンド申請中
            case (int)GetApiType.APPLYING:
                List<TUserRequestListVEntity> iFriendsRequestList = m_FriendsDataCtrl.getFriendsRequestList();

                //フレンド申請中がない場合はnullになる
                if (iFriendsRequestList != null)
                {
                    foreach (var data in iFriendsRequestList)
                    {
                        // The empty message is hidden on the first entry, and a null list shows it
                        // instead.
                        if (_textNotFriends[0].gameObject.activeSelf)
                        {
                            _textNotFriends[0].gameObject.SetActive(false);
                        }
                        /*내가 받은 list 복사*/
                        sendantItemList = BaseCopy.FriendListCopy(0, data.friend_user_id, data.comment, data.avatar_cd,
                        data.friend_user_name, data.inquiry_id, data.stage_no, data.star_total_num, data.push_life_type);

                        GameObject iBarPrefab = createPrefab(m_SaveBoxContentObject, m_ResBar);
                        FriendBarCtrl iFriend = iBarPrefab.gameObject.GetComponent<FriendBarCtrl>();
                        iFriend._buttonObjectList[1].gameObject.SetActive(true);
                        atonSet(iFriend._buttonWithdrawal, (int)UpdateApiType.CANCELLATION, sendantItemList);
                        iFriend.createContentDetails(iBarPrefab, sendantItemList, iTabType, false);
                    }
                }
                else
                {
                    // The data layer returns null when no requests are pending, which is the only
                    // case that shows this message.
                    _textNotFriends[0].gameObject.SetActive(true);
                }

                break;
            #endregion
            #region フレンド申請済み
            // Received requests show button group 2, with reject and approve, both of which go
            // through the confirmation popup.
            case (int)GetApiType.UNAPPROVED:
                List<TUserPendingListVEntity> iFriendsPendingList = m_FriendsDataCtrl.getFriendsPendingList();

                //フレンド申請中がない場合はnullになる
                if (iFriendsPendingList != null)
                {
                    foreach (var data in iFriendsPendingList)
                    {
                        if (_textNotFriends[1].gameObject.activeSelf)
                        {
                            _textNotFriends[1].gameObject.SetActive(false);
                        }
                        /*내가 받은 list 복사*/
                        sendantItemList = BaseCopy.FriendListCopy(0, data.friend_user_id, data.comment, data.avatar_cd,
                            data.friend_user_name, data.inquiry_id, data.stage_no, data.star_total_num, data.push_life_type);

                        GameObject iBarPrefab = createPrefab(m_SaveBoxContentObject, m_ResBar);
                        FriendBarCtrl iFriend = iBarPrefab.gameObject.GetComponent<FriendBarCtrl>();
                        iFriend._buttonObjectList[2].gameObject.SetActive(true);
                        atonSet(iFriend._buttonRejection, (int)UpdateApiType.REJECTION, sendantItemList);
                        atonSet(iFriend._buttonApproval, (int)UpdateApiType.APPROVAL, sendantItemList);
                        iFriend.createContentDetails(iBarPrefab, sendantItemList, iTabType, false);
                    }
                }
                else
                {
                    _textNotFriends[1].gameObject.SetActive(true);
                }
                break;
            #endregion
            #region 検索結果
            case (int)GetApiType.SEARCH:
                List<TUserFriendSearchVEntity> iFriendsSearchList = m_FriendsDataCtrl.getFriendsSearchList();

                if(iFriendsSearchList != null){
                    foreach (var data in iFriendsSearchList)
                    {
                        /*내가 받은 list 복사*/
                        sendantItemList = BaseCopy.FriendListCopy(0, data.friend_user_id, data.comment, data.avatar_cd,
                        data.friend_user_name, data.inquiry_id, data.stage_no, data.star_total_num, string.Empty);
                    
                        // The user's own account is left out of search results entirely instead of
                        // being shown disabled.
                        if (m_UserId != sendantItemList.friend_user_id)
                        {
                            GameObject iBarPrefab = createPrefab(m_SaveBoxContentObject, m_ResBar);
                            FriendBarCtrl iFriend = iBarPrefab.gameObject.GetComponent<FriendBarCtrl>();
                            iFriend._buttonObjectList[3].gameObject.SetActive(true);
                            atonSet(iFriend._buttonApplication, (int)UpdateApiType.APPLICATION, sendantItemList);
                            iFriend.createContentDetails(iBarPrefab, sendantItemList, iTabType, false);
                        }

                    }

                }

                // Re-enables the search button that onClickBtnFriendSerch disabled, even when the
                // search returned null.
                _searchButton.interactable = true;
                break;
            #endregion
            default:
                break;
        }

        // Every branch ends here, so the tabs unlock once any build finishes, including the
        // default case.
        enabledButton(true);
    }

    /// <summary>
    /// プレファブを作成
    /// </summary>
    /// <param name="iParentObject"></param>
    /// <param name="iPrefabObject"></param>
    /// <returns></returns>
    public GameObject createPrefab(GameObject iParentObject, GameObject iPrefabObject)
    {
        //シーンに情報表示
        GameObject aCreatePrefab = Instantiate(iPrefabObject);
        //iParamParentObjectを親オブジェクトに
        aCreatePrefab.gameObject.transform.SetParent(iParentObject.transform);
        //初期値設定
        aCreatePrefab.gameObject.transform.localPosition = Vector3.zero;
        // SetParent keeps the world position by default, so local position and scale are reset to
        // put the bar at the parent's origin at unit scale.
        aCreatePrefab.gameObject.transform.localScale = Vector3.one;

        return aCreatePrefab;
    }

    /// <summary>
    /// 　フレンド送信詳細ポップアップを生成
    /// </summary>
    private void createSendFriendsPopup(int iApiType, BaseCopy.Friends iList)
    {
        // Only one confirmation popup exists at a time; an earlier one is destroyed before the new
        // one is made.
        if (m_SendFriendsPopup != null)
        {
            Destroy(m_SendFriendsPopup.gameObject);
        }

        // The detail prefab is handed to the common popup, and getPrefab returns the instance
        // whose SendFriendslCtrl is set up below.
        m_SendFriendsPopup = (Instantiate(m_PopupCommonDG)).GetComponent<CommonDGPopupCtrl>();
        m_SendFriendsPopup.name = "SendFriendsDetailParent";

        m_SendFriendsPopup.setPrefab(m_SendFriendsDetail);
        string iTitle;

        GameObject iPrefab = m_SendFriendsPopup.getPrefab();

        m_SendFriendslCtrl = iPrefab.GetComponent<SendFriendslCtrl>();
        // The detail controller supplies the popup title for this API type through the out
        // parameter.
        m_SendFriendslCtrl.setDetails(iApiType, out iTitle);
        _popupCtrl.setParent(m_SendFriendsPopup.transform);

        m_SendFriendsPopup.setTitle(iTitle);
        m_SendFriendsPopup.setPanel(new Vector2(-160.0f, 800.0f));
        m_SendFriendsPopup.setMessage(new Vector2(0.0f, 50.0f), new Vector2(-20.0f, -220.0f));
        m_SendFriendsPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_SendFriendsPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_SendFriendsPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_SendFriendsPopup.setMessageArea(false);
        m_SendFriendsPopup.setMessageTxt(false);

        //閉じるボタンの表示、イベント設定処理
        m_SendFriendsPopup.setCansel(true);
        m_SendFriendsPopup.setOnCanselEvent(() =>
        {
            m_SendFriendsPopup.close();
        });

        // This final setting leaves the popup with two buttons: OK sends the update and the other
        // closes it.
        m_SendFriendsPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
        m_SendFriendsPopup.setAcceptButtonText("OK");
        m_SendFriendsPopup.setOnAcceptEvent(() =>
        {
            // iApiType and the friend ID are captured here, so the popup acts on the bar that
            // opened it.
            onClickBtnModal(iApiType, iList.friend_user_id);
        });

        m_SendFriendsPopup.setRejectButtonText("キャンセル");
        m_SendFriendsPopup.setOnRejectEvent(() =>
        {
            m_SendFriendsPopup.close();
        });

        // Fills the detail view with the selected entry last, after the popup layout is
        // configured; the popup is opened by the caller.
        m_SendFriendslCtrl.initializeSetting(iList);

    }

    /// <summary>
    /// 　フレンダ送信リザルトポップアップを生成
    /// </summary>
    private void createFriendsResultPopup(int iApiType, bool iAlreadyFlag)
    {
        // The previous result popup is destroyed before a new one is built, keeping a single
        // instance.
        if (m_ResultPopup != null)
        {
            Destroy(m_ResultPopup.gameObject);
        }

        //詳細を取得
        string iTitle;
        string iDescription;
        // Title and message depend on the API type and whether the server reported the action as
        // already done.
        getDetails(iApiType, iAlreadyFlag, out iTitle, out iDescription);

        m_ResultPopup = (Instantiate(m_PopupCommonDG)).GetComponent<CommonDGPopupCtrl>();
        m_ResultPopup.name = "FriendsResultDetail";
        m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        _popupCtrl.setParent(m_ResultPopup.transform);
        m_ResultPopup.setPanel(new Vector2(-160.0f, 800.0f));
        m_ResultPopup.setMessage(new Vector2(0f, 30.0f), new Vector2(-80.0f, -320.0f));
        m_ResultPopup.setCansel(true);
        
        m_ResultPopup.setTitle(iTitle);
        m_ResultPopup.setMessage(iDescription);

        m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        m_ResultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ResultPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_ResultPopup.setMessageArea(true);
        m_ResultPopup.setMessageTxt(true);
        // Unlike the confirmation popup, this one opens itself; the close and OK handlers set
        // afterwards both close it.
        m_ResultPopup.open();

        //閉じるボタンの表示、イベント設定処理
        m_ResultPopup.setCansel(true);
        m_ResultPopup.setOnCanselEvent(() =>
        {
            m_ResultPopup.close();
        });

        m_ResultPopup.setOKButtonText("OK");
        m_ResultPopup.setOnOKEvent(() =>
        {
            m_ResultPopup.close();
        });
    }

    /// <summary>
    /// 詳細情報を取得
    /// </summary>
    /// <param name="iApiType">APIの呼び出し種類</param>
    /// <param name="iAlreadyFlag">処理済みか</param>
    private void getDetails(int iApiType, bool iAlreadyFlag, out string iTitle, out string aDescription)
    {
        //titleを決定
        switch (iApiType)
        {
            // Each case sets a title and picks between an "already done" and a "completed" message
            // based on iAlreadyFlag.
            case (int)UpdateApiType.CANCELLATION:

                iTitle = "申請取り下げ";
                if (iAlreadyFlag)
                {
                    //処理済み
                    aDescription = "フレンド申請は取り下げ済みです。";
                }
                else
                {
                    aDescription = "フレンド申請を取り下げました。";
                }
                break;
            case (int)UpdateApiType.APPLICATION:
                iTitle = "フレンド申請";
                if (iAlreadyFlag)
                {
                    //処理済み
                    aDescription = "フレンド申請済みです。";
                }
                else
                {
                    aDescription = "フレンド申請を行いました。";
                }
                break;
            case (int)UpdateApiType.APPROVAL:
                iTitle = "フレンド承認";
                if (iAlreadyFlag)
                {
                    //処理済み
                    aDescription = "フレンドを承認済みです。";
                }
                else
                {
                    aDescription = "フレンドを承認しました。";
                }
                break;
            case (int)UpdateApiType.REJECTION:
                iTitle = "フレンド拒否";
                if (iAlreadyFlag)
                {
                    //処理済み
                    aDescription = "フレンド申請拒否済みです。";
                }
                else
                {
                    aDescription = "フレンド申請を拒否しました。";
                }
                break;
            case (int)UpdateApiType.RELEASE:
                iTitle = "フレンド解除";
                if (iAlreadyFlag)
                {
                    //処理済み
                    aDescription = "フレンド解除済みです。";
                }
                else
                {
                    aDescription = "フレンドを解除しました。";
                }
                break;
            case (int)UpdateApiType.DIFFERENTIATE:
                iTitle = "おすそ分け";
                if (iAlreadyFlag)
                {
                    //処理済み
                    aDescription = "おすそ分け送信済みです。";
                }
                else
                {
                    // Compares the user's stamp count when the popup is built with the
                    // _unlockAreaFP threshold; for example, a count equal to the threshold gives
                    // the "limit reached" wording instead of "+1 stamp".
                    if (new UserDataCtrl().getUser().friend_stamp_num >= AppDefine.instance._nums._unlockAreaFP)
                    {
                        aDescription = "しょう油をおすそ分けしました。\n" +
                                        "フレンドスタンプは所持上限に達しています。";
                    }
                    else
                    {
                        aDescription = "しょう油をおすそ分けしました。\n" +
                                        "フレンドスタンプ×1 獲得！";
                    }
                }
                break;
            // Unknown types leave both strings empty, so the popup appears without a title or
            // message.
            default:
                iTitle = string.Empty;
                aDescription = string.Empty;
                break;
        }
    }

    #endregion

    #region コールバック

    /// <summary>
    /// データの取得完了通知用コールバック
    /// </summary>
    public void postApiFinishedCoroutine(string iFriendStampNum, string iFriendStampMax)
    {
        // The string arguments are ignored; the count is re-read from UserDataCtrl.
        _textHaveFriendsStamp.text = "×" + new UserDataCtrl().getUser().friend_stamp_num.ToString();
    }

    /// <summary>
    /// データの更新完了通知用コールバック
    /// </summary>
    public void requestApiFinishedCoroutine(int iReturnCd, int iTabType, int iApiType)
    {
        // Any nonzero return code selects the "already done" wording and zero selects the
        // completed wording, e.g. RELEASE with code 0 reports the friend as released.
        if (iReturnCd != 0)
        {
            createFriendsResultPopup(iApiType, true);
        }
        else
        {
            createFriendsResultPopup(iApiType, false);
        }

        //変化したタブの情報をとり直す
        deleteContent();
        // Every tab except search is cleared and reloaded; the search tab is only cleared and its
        // input emptied, so results reappear only after a new search.
        if (iTabType != (int)GetApiType.SEARCH)
        {
            StartCoroutine(readData(iTabType, string.Empty));

        }
        else
        {
            _textInputField.text = string.Empty;
        }

        //フレンドスタンプが変更していたら取得し直し
        if(iApiType == (int)UpdateApiType.DIFFERENTIATE ) {
            // Only DIFFERENTIATE changes the stamp count, so the label is refreshed only for that
            // type.
            _textHaveFriendsStamp.text = "×" + new UserDataCtrl().getUser().friend_stamp_num.ToString();
        }
    }

    #endregion

    #region ボタンイベント
    /// <summary>
    /// オブジェクトの破棄
    /// </summary>
    private void deleteContent()
    {
        // Destroy takes effect at the end of the frame, so the children can be destroyed while the
        // transform is being enumerated.
        if (m_SaveBoxContentObject != null)
        {
            foreach (Transform content in m_SaveBoxContentObject.transform)
            {
                Destroy(content.gameObject);
            }
            // Clearing the reference makes further calls do nothing until createTab sets a
            // container again.
            m_SaveBoxContentObject = null;
        }
    }

    /// <summary>
    /// Switches the visible tab content; selecting the tab already recorded in m_SaveType does
    /// nothing.
    /// </summary>
    public void changeTab(int iTabType)
    {
        // 同じ場合は処理を返して無駄な処理を防ぐ
        if (m_SaveType == iTabType)
        {
            return;
        }
        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION");

        // 検索画面も挟んでいるので、検索画面のみ例外処理
        if(iTabType == (int)GetApiType.SEARCH)
        {
            // The search tab only clears the old content and records itself as current; results
            // are fetched when the search button is pressed.
            deleteContent();
            m_SaveType = iTabType;
        }
        else
        {
            // Tabs are locked during the load and unlocked by createTab when the new bars are
            // built.
            enabledButton(false);
            deleteContent();
            StartCoroutine(readData(iTabType, string.Empty));
        }
    }

    /// <summary>
    /// 文字列が変更された際のcallback
    /// </summary>
    public void changeValueInputField()
    {
        // Searching is possible only with non-empty input text.
        if (_textInputField.text == string.Empty)
        {
            _searchButton.interactable = false;
        }
        else
        {
            _searchButton.interactable = true;
        }
    }

    /// <summary>
    /// タブボタンの有効・無効設定
    /// </summary>
    public void enabledButton(bool iEnabelFlag)
    {
        // Applies the same interactable state to every tab toggle.
        foreach (var data in _tabButtonObjects)
        {
            data.interactable = iEnabelFlag;
        }
    }

    /// <summary>
    /// フレンド判別ボタンイベント
    /// </summary>
    /// <param name="iFriendUserId">相手のユーザーID</param>
    public void onClickBtnFriendDifferentiate(int iFriendUserId)
    {
        // Goes straight to the save without the confirmation popup used by the other bar buttons.
        StartCoroutine(saveData((int)UpdateApiType.DIFFERENTIATE, iFriendUserId));
    }

    /// <summary>
    /// 検索ボタンイベント
    /// </summary>
    public void onClickBtnFriendSerch()
    {
        // The button stays disabled until the SEARCH branch of createTab re-enables it, which
        // blocks duplicate searches while one is loading.
        _searchButton.interactable = false;
        deleteContent();
        StartCoroutine(readData((int)GetApiType.SEARCH, _textInputField.text));
    }

    /// <summary>
    /// フレンド子オブジェクトボタンイベント
    /// </summary>
    /// <param name="iApiType">呼び出すAPIの種類</param>
    private void onClickBtnContent(int iApiType, BaseCopy.Friends iList)
    {
        // Rebuilds the confirmation popup for this entry and action each time, then opens it.
        createSendFriendsPopup(iApiType, iList);
        m_SendFriendsPopup.open();
    }

    /// <summary>
    /// フレンド詳細ポップアップ　モーダルボタンイベント
    /// </summary>
    /// <param name="iApiType">呼び出すAPIの種類</param>
    private void onClickBtnModal(int iApiType, int iFriendUserId)
    {
        // Runs when OK is pressed in the confirmation popup; saveData rejects the user's own ID.
        StartCoroutine(saveData(iApiType, iFriendUserId));
    }

    /// <summary>
    /// ユーザーホームページボタンイベント
    /// </summary>
    public void onClickBtnToUserHome()
    {
        // Looks up the scene's build index by name and switches to it.
        VALVINOR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc62UserHome")._index);
    }

    /// <summary>
    /// Popups were parented under the shared popup container, so all of its children are destroyed
    /// along with this screen.
    /// </summary>
    void OnDestroy()
    {
        foreach (Transform content in _popupCtrl.transform)
        {
            Destroy(content.gameObject);
        }
    }
    #endregion
}
