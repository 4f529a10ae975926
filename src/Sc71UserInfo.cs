/*
 * Runs the user profile screen. On initialization it loads four popup prefabs, fetches the current
 * user's profile, fills the labels and avatar image, and sets the version label. A change button
 * calls onClickBtnToChange with 1 (name), 2 (comment) or 3 (avatar), which stores the kind in
 * m_InfoChangeType and builds and opens a popup from the shared common-dialog prefab. That popup's
 * OK handler compares the choice with the cached profile values and either shows a no-change popup
 * or calls saveData. The save callback, requestApiFinishedCoroutine, shows the result and
 * refetches the profile on success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VALVINOR;
using UnityEngine.UI;
using System;
using System.IO;
using UnityEngine.Events;
using AssetBundles;

/// <summary>
/// Scene controller for the profile screen. m_InfoChangeType is the state shared across its steps
/// and must be set before any popup builder or the send handler runs.
/// </summary>
public class Sc71UserInfo : SceneBase
{

    /// <summary>
    /// Read once from the locally stored user in onInitialize, then used for the profile fetch, the
    /// avatar list and every save.
    /// </summary>
    private int m_UserId;
    /// <summary>
    /// 1 is name, 2 is comment and 3 is avatar, as set by the button. requestApiFinishedCoroutine
    /// overwrites it with 4 (failed avatar save) or 5 (failed name or comment save) so the result
    /// popup picks the error text. The next button press resets it.
    /// </summary>
    private int m_InfoChangeType;

    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _comment;
    [SerializeField]
    private Text _avatarName;
    [SerializeField]
    private Text _havePaidGold;
    [SerializeField]
    private Text _haveFreeGold;
    [SerializeField]
    private Image _avaterImg;
    [SerializeField]
    private Text _inquiryId;
    [SerializeField]
    private Text _appVersion;
    [SerializeField]
    private PopupCtrl _popupCtrl;

    /// <summary>
    /// Prefab templates filled by onInitialize. Each popup instantiates m_PopupCommonDG and places
    /// one detail prefab inside it, so these must be loaded before any change button is used.
    /// </summary>
    private GameObject m_PopupCommonDG;
    private GameObject m_UserAvatarChangeDetail;
    private GameObject m_UserInfoChangeDetail;
    private GameObject m_BtnIconAvatar;

    /// <summary>
    /// The live popup instances. Each builder destroys the previous instance of its kind before
    /// creating a new one, so at most one of each exists.
    /// </summary>
    private CommonDGPopupCtrl m_UserInfoAvatarChangeDetailPopup;
    private CommonDGPopupCtrl m_UserInfoChangePopup;
    private CommonDGPopupCtrl m_ResultPopup;
    private UserInfoChangeDetailCtrl m_UserInfoChangeDetailCtrl;
    private UserInfoAvatarChangeDetailCtrl m_UserInfoAvatarChangeDetailCtrl;
    private UserInfoDataCtrl m_UserInfoDataCtrl;

    /// <summary>
    /// Values from the last profile fetch. settingProfile refreshes them, and
    /// onClickBtnToSendChangeInfo compares input against them to detect that nothing changed.
    /// </summary>
    private string m_SaveName = string.Empty;
    private string m_SaveComment = string.Empty;
    private string m_SaveAvatarCd = string.Empty;

    private const string PASS = "Avatars/Images";

    private TextReader txtReader;
    /// <summary>
    /// Accumulates the build-version text. It starts null, and C# concatenation treats null as
    /// empty, so the first line read is kept as it is.
    /// </summary>
    private string description;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Loads the prefab templates, starts the profile fetch, then fills the version label.
    /// </summary>
    protected override IEnumerator onInitialize()
    {
        m_UserId = new UserDataCtrl().getUser().user_id;
        m_UserInfoDataCtrl = UserInfoDataCtrl.Instance;
        // Replaces the serialized reference with the shared UI's popup controller, so every popup
        // built here is parented through that shared controller.
        _popupCtrl = SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
        // The four loads run one after another: each yield waits for its request to complete
        // before the next load starts. The assets are read out only after all four finish.
        var aRequestPopupCommondDG = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return aRequestPopupCommondDG;
        var aRequestUserAvatarChangeDetail = Resources.LoadAsync<GameObject>(ResourcePath.userinfo._userInfoAvatarChangeDetail);
        yield return aRequestUserAvatarChangeDetail;
        var aRequestUserInfoChangeDetail = Resources.LoadAsync<GameObject>(ResourcePath.userinfo._userInfoChangeDetail);
        yield return aRequestUserInfoChangeDetail;
        var aRequestBtnIconAvatar = Resources.LoadAsync<GameObject>(ResourcePath.userinfo._btnIconAvatar);
        yield return aRequestBtnIconAvatar;
        m_PopupCommonDG = aRequestPopupCommondDG.asset as GameObject;
        m_UserInfoChangeDetail = aRequestUserInfoChangeDetail.asset as GameObject;
        m_UserAvatarChangeDetail = aRequestUserAvatarChangeDetail.asset as GameObject;
        m_BtnIconAvatar = aRequestBtnIconAvatar.asset as GameObject;

        // Started as a separate coroutine and not awaited, so the profile fetch runs alongside the
        // version lookup below.
        StartCoroutine(getUserAsync(m_UserId));

        // アプリケーション番号を取りに行く
        string txtBuffer = string.Empty;
        string textFileName = "jenkinsBuildVersion.txt";
        string path = string.Empty;

        // Production and staging show Application.version alone. Other environments append text
        // read from a file inside the Android package's assets folder through a jar:file URL.
        if (AppCtrl.environmentName == "production" || AppCtrl.environmentName == "staging")
        {
            // 本番、ステージング環境
            _appVersion.text = Application.version;
        }
        else
        {
            // 開発環境、試験環境
            path = "jar:file://" + Application.dataPath + "!/assets/" + textFileName;
            WWW www = new WWW(path);
            yield return www;
            txtReader = new StringReader(www.text);
            // Lines are joined with no separator. For example, version "1.2" and file lines "b"
            // and "45" give the label "1.2b45".
            while ((txtBuffer = txtReader.ReadLine()) != null)
            {
                description = description + txtBuffer;
            }
            _appVersion.text = Application.version + description;
        }
    }

    protected override IEnumerator onTerminate()
    {
        return base.onTerminate();
    }

    /// <summary>
    /// Runs the data controller's iterator to completion, then takes its final Current value as the
    /// user row and passes it to settingProfile. Both initialization and a successful save use this
    /// method.
    /// </summary>
    private IEnumerator getUserAsync(int iUserId)
    {
        IEnumerator aIterator = new UserDataCtrl().getUserInfoAsync(iUserId);
        yield return aIterator;

        TUserVEntity aUser = aIterator.Current as TUserVEntity;
        settingProfile(aUser);
    }

    /// <summary>
    /// Passes the current change type, the user id, the new value and requestApiFinishedCoroutine
    /// as the completion callback. The callback receives the return code and the API type.
    /// </summary>
    private IEnumerator saveData(string iChangeValue)
    {
        yield return m_UserInfoDataCtrl.saveAsyc(m_InfoChangeType, m_UserId, iChangeValue, requestApiFinishedCoroutine);
    }

    /// <summary>
    /// 情報のセットアップ
    /// </summary>
    /// <param name="aUser">User表</param>
    private void settingProfile(TUserVEntity aUser)
    {
        // The three cached values are stored before the labels are set. The avatar image is loaded
        // by a separate coroutine, so the sprite may update after the text does.
        m_SaveName = aUser.user_name;
        m_SaveComment = aUser.comment;
        m_SaveAvatarCd = aUser.avatar_cd;
        _name.text = aUser.user_name;
        _comment.text = aUser.comment;
        _avatarName.text = aUser.avatar_name;
        _inquiryId.text = aUser.inquiry_id;
        _havePaidGold.text = aUser.money.ToString();
        _haveFreeGold.text = aUser.money_free.ToString();

        StartCoroutine(GetSpriteAssetBundle(aUser.avatar_cd));
    }

    /// <summary>
    /// アバター変更ポップアップを生成
    /// </summary>
    private void createInfoAvatarChangePopup()
    {
        // A popup left over from an earlier press is destroyed so repeated presses do not stack
        // dialogs.
        if (m_UserInfoAvatarChangeDetailPopup != null)
        {
            Destroy(m_UserInfoAvatarChangeDetailPopup.gameObject);
        }

        // ポップアップオリジナルの作成
        // GameObjectを生成し,Componentを取り出す
        m_UserInfoAvatarChangeDetailPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_UserInfoAvatarChangeDetailPopup.name = "UserInfoAvatarDetail";
        // 詳細ウィンドウの生成
        m_UserInfoAvatarChangeDetailPopup.setPrefab(m_UserAvatarChangeDetail);

        // 生成した詳細ウィンドウのゲームオブジェクトを取得
        // UserInfoAvatarChangeDetailCtrlの取得
        GameObject aAvatar = m_UserInfoAvatarChangeDetailPopup.getPrefab();
        // This controller is kept in a field because onClickBtnToSendChangeInfo later reads the
        // chosen avatar from it.
        m_UserInfoAvatarChangeDetailCtrl = aAvatar.GetComponent<UserInfoAvatarChangeDetailCtrl>();
        // アバターの一覧を作成
        StartCoroutine(m_UserInfoAvatarChangeDetailCtrl.createAvatar(m_BtnIconAvatar, m_UserId));


        _popupCtrl.setParent(m_UserInfoAvatarChangeDetailPopup.transform);

        // ポップアップウィンドウの親のトランスフォーム設定
        m_UserInfoAvatarChangeDetailPopup.setTitle("アイコン変更");
        m_UserInfoAvatarChangeDetailPopup.setPanel(new Vector2(-160, 1400));
        m_UserInfoAvatarChangeDetailPopup.setMessage(new Vector2(0, 20), new Vector2(-80, -480));
        m_UserInfoAvatarChangeDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_UserInfoAvatarChangeDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_UserInfoAvatarChangeDetailPopup.setMessageType(PopupBase.MessageType.Simple);
        m_UserInfoAvatarChangeDetailPopup.setMessageArea(false);
        m_UserInfoAvatarChangeDetailPopup.setMessageTxt(false);
        m_UserInfoAvatarChangeDetailPopup.setCansel(true);
        m_UserInfoAvatarChangeDetailPopup.setOnCanselEvent(() =>
        {
            // Canselボタン
            m_UserInfoAvatarChangeDetailPopup.close();
        });

        // ボタンタイプ表示切替
        m_UserInfoAvatarChangeDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
        // OKボタンのテキスト設定とアクティブに
        m_UserInfoAvatarChangeDetailPopup.setAcceptButtonText("OK", false);

        // OKボタンのOnClickEvent
        m_UserInfoAvatarChangeDetailPopup.setOnAcceptEvent(() =>
        {
            // 変更確定
            onClickBtnToSendChangeInfo();
        });

        // 拒絶ボタンのテキスト設定とアクティブに
        m_UserInfoAvatarChangeDetailPopup.setRejectButtonText("キャンセル", false);

        // 拒絶ボタンのOnClickEvent
        m_UserInfoAvatarChangeDetailPopup.setOnRejectEvent(() =>
        {
            // もとの画面に戻る
            m_UserInfoAvatarChangeDetailPopup.close();
        });
        // OKボタンの無効化
        m_UserInfoAvatarChangeDetailPopup._btnOK.interactable = false;
    }

    /// <summary>
    /// 名前・コメント変更ポップアップ生成
    /// </summary>
    private void createInfoChangePopup()
    {
        // Type 1 sets up the name input with a limit of 10. Any other type falls into the comment
        // settings with a limit of 30, a taller field and aIsName false.
        string aTitle = string.Empty;
        int aChangeMaxNum = 0;
        string aMessage = string.Empty;
        bool aIsName = true;
        Vector2 aPopupsize = new Vector2(0, 0);

        if (m_InfoChangeType == 1)
        {// 名前
            aTitle = "名前変更";
            aMessage = "名前を入力してください。";
            aChangeMaxNum = 10;
            aPopupsize = new Vector2(700, 80);
        }
        else
        {// コメント
            aTitle = "コメント変更";
            aMessage = "コメントを入力してください。";
            aChangeMaxNum = 30;
            aPopupsize = new Vector2(700, 150);
            aIsName = false;
        }
        // Same replacement rule as the avatar popup: only one name or comment popup exists at a
        // time.
        if (m_UserInfoChangePopup != null)
        {
            Destroy(m_UserInfoChangePopup.gameObject);
        }

        // ポップアップオリジナルの作成
        // GameObjectを生成し,Componentを取り出す
        m_UserInfoChangePopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_UserInfoChangePopup.name = "UserInfoDetail";
        // 詳細ウィンドウの生成
        m_UserInfoChangePopup.setPrefab(m_UserInfoChangeDetail);

        // 生成した詳細ウィンドウのゲームオブジェクトを取得
        // UserInfoChangeDetailCtrlの取得
        GameObject aDetail = m_UserInfoChangePopup.getPrefab();
        // Kept in a field so the send handler can read the entered text from it.
        m_UserInfoChangeDetailCtrl = aDetail.GetComponent<UserInfoChangeDetailCtrl>();

        _popupCtrl.setParent(m_UserInfoChangePopup.transform);

        // ポップアップウィンドウの親のトランスフォーム設定
        m_UserInfoChangePopup.setTitle(aTitle);
        m_UserInfoChangePopup.setPanel(new Vector2(-160, 800));
        m_UserInfoChangePopup.setMessage(new Vector2(0, 50), new Vector2(-20, -220));
        m_UserInfoChangePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_UserInfoChangePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_UserInfoChangePopup.setMessageType(PopupBase.MessageType.Simple);
        m_UserInfoChangePopup.setMessageArea(false);
        m_UserInfoChangePopup.setMessageTxt(false);
        m_UserInfoChangePopup.setCansel(true);
        m_UserInfoChangePopup.setOnCanselEvent(() =>
        {
            // Canselボタン
            m_UserInfoChangePopup.close();
        });

        // ボタンタイプ表示切替
        m_UserInfoChangePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        // OKボタンのテキスト設定とアクティブに
        m_UserInfoChangePopup.setOKButtonText("OK", false);

        // OKボタンのOnClickEvent
        m_UserInfoChangePopup.setOnOKEvent(() =>
        {
            // 変更確定
            onClickBtnToSendChangeInfo();
        });
        // OKボタンの無効化
        m_UserInfoChangePopup._btnOK.interactable = false;


        // InputFiledの初期化
        m_UserInfoChangeDetailCtrl.initializeInputField(aChangeMaxNum, aMessage, aPopupsize, aIsName);

        // 入力状態の検出
        m_UserInfoChangeDetailCtrl.changeInput(changeOkBtnInterractable);
    }

    /// <summary>
    /// 結果表示ポップアップを生成
    /// </summary>
    private void createInfoChangeResultPopup()
    {
        // Chooses the title and message from m_InfoChangeType. Codes 1 to 3 report success, and 4
        // and 5 are the error codes set by requestApiFinishedCoroutine. Any other value reaches
        // default and leaves both strings empty.
        if (m_ResultPopup != null)
        {
            Destroy(m_ResultPopup.gameObject);
        }
        // 結果を文字列に渡す
        string aTitle = string.Empty;
        string aReason = string.Empty;
        switch (m_InfoChangeType)
        {
            case 1:
                aTitle = "名前変更完了";
                aReason = "名前を変更しました。";
                break;
            case 2:
                aTitle = "コメント変更完了";
                aReason = "コメントを変更しました。";
                break;
            case 3:
                aTitle = "アイコン変更完了";
                aReason = "アイコンを変更しました。";
                break;
            case 4:
                aTitle = "アイコン変更エラー";
                aReason = "所持していないアバターが\n選択されました。";
                break;
            case 5:
                aTitle = "入力禁止文字";
                aReason = "入力内容に使用禁止文字が含まれています。";
                break;
            default:
                break;
        }

        // ポップアップオリジナルの作成
        // GameObjectを生成し,Componentを取り出す
        m_ResultPopup = UnityEngine.Object.Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_ResultPopup.name = "UserInfoResultDetail";

        _popupCtrl.setParent(m_ResultPopup.transform);

        // ポップアップウィンドウの親のトランスフォーム設定
        m_ResultPopup.setPanel(new Vector2(-160, 700));
        m_ResultPopup.setMessage(new Vector2(0, 10), new Vector2(-100, -380));
        m_ResultPopup.setCansel(true);
        m_ResultPopup.setTitle(aTitle);
        m_ResultPopup.setMessage(aReason);
        m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        m_ResultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ResultPopup.setMessageType(PopupBase.MessageType.Simple);
        m_ResultPopup.setMessageArea(true);
        m_ResultPopup.setMessageTxt(true);
        // The popup is opened before its Cancel and OK handlers are attached. Both handlers only
        // close it.
        m_ResultPopup.open();

        // Canselボタンを押したとき
        m_ResultPopup.setOnCanselEvent(() =>
        {
            // 閉じる
            m_ResultPopup.close();
        });


        // OKボタンのテキスト設定とアクティブに
        m_ResultPopup.setOKButtonText("OK", false);

        // OKボタンのOnClickEvent
        m_ResultPopup.setOnOKEvent(() =>
        {
            // 閉じる
            m_ResultPopup.close();
        });
    }

    /// <summary>
    /// 結果表示ポップアップを生成（変更なし）
    /// </summary>
    private void createInfoNoChangeResultPopup()
    {
        // Shown when the chosen value equals the cached one, so no save request is made. Only
        // codes 1 to 3 reach it from onClickBtnToSendChangeInfo.
        if (m_ResultPopup != null)
        {
            Destroy(m_ResultPopup.gameObject);
        }
        // 結果を文字列に渡す
        string aTitle = string.Empty;
        string aReason = string.Empty;
        switch (m_InfoChangeType)
        {
            case 1:
                aTitle = "名前変更";
                aReason = "名前を変更しました。";
                break;
            case 2:
                aTitle = "コメント変更";
                aReason = "コメントを変更しました。";
                break;
            case 3:
                aTitle = "アイコン変更";
                aReason = "アイコンを変更しました。";
                break;
            default:
                break;
        }

        // ポップアップオリジナルの作成
        // GameObjectを生成し,Componentを取り出す
        m_ResultPopup = UnityEngine.Object.Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_ResultPopup.name = "UserInfoNoChangeResultDetail";
        m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        _popupCtrl.setParent(m_ResultPopup.transform);

        // ポップアップウィンドウの親のトランスフォーム設定
        m_ResultPopup.setPanel(new Vector2(-160, 800));
        m_ResultPopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));
        m_ResultPopup.setCansel(true);
        m_ResultPopup.setTitle(aTitle);
        m_ResultPopup.setMessage(aReason);
        m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        m_ResultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ResultPopup.setMessageType(PopupBase.MessageType.Simple);
        m_ResultPopup.setMessageArea(true);
        m_ResultPopup.setMessageTxt(true);
        m_ResultPopup.open();

        // Canselボタンを押したとき
        m_ResultPopup.setCansel(true);
        m_ResultPopup.setOnCanselEvent(() =>
        {
            // 閉じる
            m_ResultPopup.close();
        });


        // ボタンタイプ表示切替
        m_ResultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        // OKボタンのテキスト設定とアクティブに
        m_ResultPopup.setOKButtonText("OK", false);

        // OKボタンのOnClickEvent
        m_ResultPopup.setOnOKEvent(() =>
        {
            // 閉じる
            m_ResultPopup.close();
        });
    }

    /// <summary>
    /// Loads the avatar texture named by the avatar code from the asset bundle under the avatar
    /// images root. It wraps the whole texture in a sprite with a centred pivot; for example, a
    /// 256x256 texture gives Rect(0, 0, 256, 256) and pivot (0.5, 0.5).
    /// </summary>
    private IEnumerator GetSpriteAssetBundle(string iSpriteName)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Texture>(Path.Combine(ResourcePath.avatar._avatarImagesRoot, iSpriteName));
        yield return request;
        Texture2D iTexture = request.GetAsset<Texture2D>();
        _avaterImg.sprite = Sprite.Create(iTexture, new Rect(0, 0, iTexture.width, iTexture.height), Vector2.one * 0.5f);
    }

    /// <summary>
    /// 名前・コメント変更ポップアップのOKボタンを入力状況から判定
    /// </summary>
    /// <param name="iIsValue"></param>
    private void changeOkBtnInterractable(bool iIsValue)
    {
        // Called by the name or comment detail controller through changeInput. It acts only on the
        // name or comment popup, never the avatar popup.
        m_UserInfoChangePopup._btnOK.interactable = iIsValue;
    }

    /// <summary>
    /// 通信完了
    /// </summary>
    /// <param name="iUserId">UserID</param>
    /// <param name="iReturnCD">レスポンスコード</param>
    /// <param name="iApiType">名前・コメント変更か判定</param>
    public void requestApiFinishedCoroutine(int iUserId, int iReturnCD, int iApiType)
    {
        //戻り値CD0番だったら、結果を表示し、ユーザー情報を再取得。
        if (iReturnCD == 0)
        {
            // Return code 0 shows the completion popup for type 1, 2 or 3. It then refetches the
            // profile with the returned user id, so the cached values and labels match the saved
            // data.
            createInfoChangeResultPopup();
            StartCoroutine(getUserAsync(iUserId));
        }
        else
        {
            // Any non-zero code rewrites the change type before the popup is built. API type 3
            // becomes 4 (avatar error), and any other type becomes 5 (forbidden characters). For
            // example, a rejected name save with API type 1 shows the forbidden-character popup.
            if (iApiType == 3)
            {
                m_InfoChangeType = 4;
            }
            else
            {
                m_InfoChangeType = 5;
            }
            createInfoChangeResultPopup();
        }
    }

    /// <summary>
    /// 名前・コメント・アバター変更ボタン
    /// </summary>
    /// <param name="iType"></param>
    public void onClickBtnToChange(int iType)
    {
        // The type is stored before the builder runs because createInfoChangePopup and the later
        // send handler both read it. 3 opens the avatar picker, and any other value opens the text
        // input.
        if (iType == 3)
        {
            m_InfoChangeType = iType;
            createInfoAvatarChangePopup();
            m_UserInfoAvatarChangeDetailPopup.open();
        }
        else
        {
            m_InfoChangeType = iType;
            createInfoChangePopup();
            m_UserInfoChangePopup.open();
        }
    }

    /// <summary>
    /// 名前・コメント・アバター変更完了
    /// </summary>
    private void onClickBtnToSendChangeInfo()
    {
        // For an avatar, the selected entry is compared with the cached avatar code. Picking the
        // current avatar shows the no-change popup instead of saving.
        if (m_InfoChangeType == 3)
        {
            // 現在と同じ
            if (m_UserInfoAvatarChangeDetailCtrl.getSelectAvatarName() == m_SaveAvatarCd)
            {
                createInfoNoChangeResultPopup();
            }
            else
            {
                StartCoroutine(saveData(m_UserInfoAvatarChangeDetailCtrl.getSelectAvatarName()));
            }
        }
        else
        {
            // Trailing whitespace is removed before both the comparison and the save. For example,
            // "Taro  " against a cached "Taro" counts as unchanged, while leading spaces are kept.
            string aInputText = m_UserInfoChangeDetailCtrl.getInputText().TrimEnd();
            // 現在と同じ
            if (m_InfoChangeType == 1 ? aInputText == m_SaveName : aInputText == m_SaveComment)
            {
                createInfoNoChangeResultPopup();
            }
            else
            {
                StartCoroutine(saveData(aInputText));
            }
        }
    }

    private void OnDestroy()
    {
        // Destroys each child object under the shared popup controller's transform when this scene
        // object is destroyed.
        foreach (Transform t in _popupCtrl.transform)
        {
            Destroy(t.gameObject);
        }
    }
}
