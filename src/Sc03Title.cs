/*
 * Runs the title scene. On the first login it downloads the asset bundles, waits for the prologue,
 * then shows the terms-of-service web view; on later launches it goes straight to the looping
 * title logo. Persistent flags live in SaveData under PREFIX: KEY_L marks that the first-login
 * path has run, and KEY_FL that a user name still has to be created. The start button either opens
 * name entry, which chains user creation, the name save, push registration and a completion popup
 * before the loading scene, or loads that scene directly. Support, mobile-switch and debug
 * user-change buttons each run their own request-and-callback chain.
 */
using AssetBundles;
using AWSSDK.Examples;
using VALVINOR;
using VALVINOR.PlayerPrefsManagement;
using VALVINOR.SoundManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Purchasing;


/// <summary>
/// Most work runs as coroutines on this MonoBehaviour and continues through callbacks handed to
/// data controllers, so the order of steps follows those callbacks rather than the order of calls
/// inside one method.
/// </summary>
public class Sc03Title : SceneBase
{
    /* --------------------------------------------- */
    //	Prefabs
    /* --------------------------------------------- */
    GameObject m_PopupCommonDG;
    /// <summary>
    /// Subtitle popup prefab: the API result popups and the support popup are built from it, while
    /// m_PopupCommonDG backs the terms and name-entry popups.
    /// </summary>
    GameObject m_ResDetail;
    GameObject m_WebViewDetail;
    GameObject m_UserInfoChangeDetail;

    /* --------------------------------------------- */
    //	Popup
    /* --------------------------------------------- */
    CommonDGPopupCtrl m_ResPopup;
    /// <summary>
    /// Cancel only closes the support popup without destroying it, so a later tap on the support
    /// button reopens this instance without a new request.
    /// </summary>
    CommonDGPopupCtrl m_ContactUpPopup;
    CommonDGPopupCtrl m_WebViewPopup;
    CommonDGPopupCtrl m_UserInfoChangePopup;

    PrologueCtrl m_PrologueCtrl;
    /* --------------------------------------------- */
    //	Animation
    /* --------------------------------------------- */
    AnimationClip m_Clip;

    /* --------------------------------------------- */
    //	Controller
    /* --------------------------------------------- */
    WebViewCtrl            m_WebViewPopupCtrl;
    WebViewDataCtrl        m_WebViewDataCtrl;
    UserInfoChangeDetailCtrl m_UserInfoChangeDetailCtrl;
    UserInfoDataCtrl m_UserInfoDataCtrl;

    /* --------------------------------------------- */
    //	Define
    /* --------------------------------------------- */
    static readonly string URL = "html_tos";
    /// <summary>
    /// Path passed to the acquisition request that returns the support popup's return code, title,
    /// message and target URL.
    /// </summary>
    static readonly string SURL = "ss/gspt"; // contact Web url
    /// <summary>
    /// Seconds between logo replays: countTimer waits this long and animStart starts countTimer
    /// again, so the logo bounces every 8 seconds for as long as the scene runs.
    /// </summary>
    const float            ANIM_WAITTIME = 8.0f;

    /* --------------------------------------------- */
    //	Variavle
    /* --------------------------------------------- */
    bool m_InitialActivationFlag = false;
    /// <summary>
    /// Set through the PrologueCtrl finish event; finishPrologue waits on it before showing the
    /// terms web view.
    /// </summary>
    bool m_FinishPrologue = false;
    /// <summary>
    /// Managed user id shown in debug builds and sent with the terms request; stays 0 unless Start
    /// finds a stored user.
    /// </summary>
    int m_UserId = 0;
    static Sc03Title sInstance;
    /// <summary>
    /// SaveData namespace that every KEY_* below is stored under; the keys are always read and
    /// written together with it.
    /// </summary>
    static readonly string PREFIX = "_brazil";
    static readonly string KEY_TA = "_termsOfServiceAgreement";
    /// <summary>
    /// True while a user name still has to be created; setInitialActivation stores true and
    /// setStart stores false once registration finishes.
    /// </summary>
    static readonly string KEY_FL = "_initialActivation";
    /// <summary>
    /// False until the first-login path (downloads, prologue, terms) has started once; resetLogIn
    /// clears it so that path runs again.
    /// </summary>
    static readonly string KEY_L  = "_logIn";
    static readonly string KEY_B  = "_bGM";
    static readonly string KEY_S  = "_sE";

    /* --------------------------------------------- */
    //	SerializeField
    /* --------------------------------------------- */
    [SerializeField] AWSSDK.Examples.SNSExample m_SNSExample;
    /// <summary>
    /// Index 0 is the title display, index 1 the prologue object carrying PrologueCtrl, index 2 the
    /// push test panel.
    /// </summary>
    [SerializeField] GameObject[] m_IndicateObjects;
    /// <summary>
    /// Blocks touches while user creation runs; createAPIResultPopup hides it whenever any result
    /// popup is built.
    /// </summary>
    [SerializeField] GameObject m_TouchGuardObject;
    [SerializeField] Animator   m_LogoAnimation;
    [SerializeField] AnimationClip m_LogoAnimationClip;
    [SerializeField] Text m_TxtUserId;
    [SerializeField] Text m_TxtInquiryId;
    [SerializeField] Text m_TxtAppVersion;

    [Header("Debugs")]
    [SerializeField] GameObject m_DebugsObject;
    [SerializeField] Text m_EnvironmentName;
    //Change User Settings.
    //ユーザーを変更する
    [SerializeField] InputField m_InputUserId;
    /// <summary>
    /// Debug control: its click handler parses m_InputUserId and switches the stored user to that
    /// id.
    /// </summary>
    [SerializeField] Button m_ExecChangeUser;
    /// <summary>
    /// Shown only when the debug user lookup returns no user.
    /// </summary>
    [SerializeField] Text m_InvalidMessage;
    //Screen
    [SerializeField] Button _buttonPushTest;
    string m_Lang = "Japanese";

    /// <summary>
    /// Lets countTimer play the voice clip only on its first run in this instance; later loops only
    /// wait and animate.
    /// </summary>
    bool onePlaySoundFlag = true;

    Sc03Title() { }
    //inspector初期化必須項目
    public string _prefix { get {return PREFIX;} }
    /// <summary>
    /// These and _prefix expose the SaveData prefix and keys so other code reads and writes the
    /// same entries this scene uses.
    /// </summary>
    public string _keyTA { get {return KEY_TA;} }
    public string _keyFL { get {return KEY_FL;} }
    public string _keyL  { get {return KEY_L;} }
    public string _keyB  { get {return KEY_B;} }
    public string _keyS  { get {return KEY_S;} }
    // static Instance
    /// <summary>静的インスタンス(getのみ)</summary>
    public static Sc03Title Instance
    {
        get
        {
            // Creates an instance with the private constructor on first access and returns the
            // stored one afterwards.
            if(sInstance == null)
            {
                sInstance = new Sc03Title();
            }
            return sInstance;
        }
    }

    /* --------------------------------------------- */
    //	getter/setter
    /* --------------------------------------------- */
    PopupCtrl m_popupCtrl { get { return SceneCtrl.GetInstance()._sharedUI._popupCtrl; } }

    /* --------------------------------------------- */
    //	overload userReactionState methods
    /* --------------------------------------------- */
    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start ()
    {
        base.Start();
        //初期の管理IDのセット
        if (new UserDataCtrl().getUser() != null) { 
            // getUser is called anew for each value; without a stored user the inquiry label is
            // left as is and m_UserId stays 0.
            m_UserId = new UserDataCtrl().getUser().user_id;
            m_TxtInquiryId.text = "お問い合わせID:" + new UserDataCtrl().getUser().inquiry_id;
		}
        //debug時のみユーザID表示
        if (AppCtrl.environmentName == "development" || AppCtrl.environmentName == "debug") {
            m_DebugsObject.SetActive(true);
            // The format {0:0} prints the integer with no separators, so user 1234 shows as "ID:
            // 1234".
            m_TxtUserId.text = string.Format("ID: {0:0}", m_UserId );
        }
        //AppVersion表示
        m_TxtAppVersion.text = "Version:" + Application.version;
        // The debug invalid-user message starts hidden; only changeUserAsync turns it on.
        m_InvalidMessage.enabled = false;
        m_EnvironmentName.text = AppCtrl.environmentName;
        
        m_ExecChangeUser.onClick.AddListener(()=> {
            int value = -1;
            //value以外は入れられなくするようにしてあるので、ここでは0にはならない
            bool result = int.TryParse(m_InputUserId.text, out value);
            // A non-numeric or out-of-range entry fails TryParse, and the click does nothing.
            if (result) {
               StartCoroutine(changeUserAsync(value));
            }
        });
    }

    /// <summary>
    /// Reads the two persistent flags to choose the title branch, then loads the four popup prefabs
    /// one at a time, each awaited before the next request.
    /// </summary>
    protected override IEnumerator onInitialize()
    {
        SaveData aSaveData = SaveData.GetInstance();
        m_UserInfoDataCtrl = UserInfoDataCtrl.Instance;
        m_WebViewDataCtrl = WebViewDataCtrl.Instance;

        // A missing KEY_FL reads as false, which gives the plain start path without name entry.
        if (aSaveData.get(PREFIX, KEY_FL, false)){
            //通常のタイトル設定
            m_InitialActivationFlag = true;
        }

        // The login flag is set and PlayerPrefs saved before the downloads begin, then the
        // first-login coroutine starts.
        if (!aSaveData.get(PREFIX, KEY_L, false)){
            //プロローグ設定
            SaveData.GetInstance().set(PREFIX, KEY_L, true);
            //プレイヤーデータのセーブ
            PlayerPrefs.Save();
            SceneCtrl.GetInstance()._isFirst = false;
            StartCoroutine(closeNoticeIndication());
        }
        else{
            //表示のタイトル設定
            m_IndicateObjects[1].gameObject.SetActive(false);
            m_IndicateObjects[0].gameObject.SetActive(true);
            // Started by name, it runs the same coroutine that the other paths start by method
            // call.
            StartCoroutine("countTimer", ANIM_WAITTIME);
        }

        /* --------------------------------------------- */
        //	Load Prefabs
        /* --------------------------------------------- */
        ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        // Each yield waits for the asynchronous load; the cast yields null if the loaded asset is
        // missing or not a GameObject.
        yield return request;
        m_PopupCommonDG = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonSubTitleDG);
        yield return request;
        m_ResDetail = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.menu._menuWebViewDetail);
        yield return request;
        m_WebViewDetail = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.userinfo._userInfoChangeDetail);
        yield return request;
        m_UserInfoChangeDetail = request.asset as GameObject;
    }
    protected override IEnumerator onTerminate()
    {
        return base.onTerminate();
    }

    /// <summary>
    /// Sends the new name with type 1 for the given user; requestApiFinishedCoroutine receives the
    /// result code.
    /// </summary>
    IEnumerator saveData(int iUserId,string iChangeValue){
        yield return m_UserInfoDataCtrl.saveAsyc(1, iUserId, iChangeValue, requestApiFinishedCoroutine);
    }

    /// すべてのAsset Bundlesのダウンロード
    IEnumerator downloadAsync()
    {
        // ManifestのAssetBundleが未ダウンロードの場合、ダウンロードを待つ。
        if (SceneCtrl.GetInstance()._assetBundleManifest == null)
        {
            // Loads the manifest first when it is missing, because the bundle list comes from it.
            yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
        }

        var manifest = SceneCtrl.GetInstance()._assetBundleManifest;
        // Passing false makes the worker show download progress and continue to readData when it
        // finishes.
        yield return downloadAsync(manifest.GetAllAssetBundles(), false);
    }

    /// すべてのAsset Bundlesのダウンロード
    IEnumerator downloadAsync(string[] iAssetBundles, bool iIsFirstAssests)
    {
        // ManifestのAssetBundleが未ダウンロードの場合、ダウンロードを待つ。
        if (SceneCtrl.GetInstance()._assetBundleManifest == null)
        {
            yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
        }

        // Maps each bundle still to fetch to the manifest hash it must match.
        var requestList = new Dictionary<string, Hash128>();
        AssetBundleManifest manifest = SceneCtrl.GetInstance()._assetBundleManifest;

        foreach (var assetBundleName in iAssetBundles)
        {
            var hash = manifest.GetAssetBundleHash(assetBundleName);
            // A bundle is skipped when PlayerPrefs, under the bundle's own name, holds the same
            // hash from its last successful download.
            if (PlayerPrefs.HasKey(assetBundleName) && PlayerPrefs.GetString(assetBundleName).Equals(hash.ToString()))
            {
                continue;
            } 
            // Language bundles are filtered by their second path segment: with system language
            // Japanese, Languages/Japanese/x is kept and Languages/English/x skipped; other
            // bundles pass through unfiltered.
            if (assetBundleName.Split('/')[0].Equals("Languages")) {
                if(!assetBundleName.Split('/')[1].Equals(AppCtrl.systemLanguage.ToString()) ) {
                    continue;
                }
            }
            requestList.Add(assetBundleName, hash);
        }

        string url = string.Empty;
        // count is the index of the bundle being fetched and is passed to the progress display
        // together with the total.
        int    count = 0;
        foreach (var request in requestList)
        {
            if(iIsFirstAssests){
                Debug.Log(request.Key.ColorString(Color.red));
            }
            else{
                Debug.Log(request.Key.ColorString(Color.blue));
            }
            url = Path.Combine(AssetBundleManager.BaseDownloadingURL, request.Key);
            // LoadFromCacheOrDownload uses the hash as the cache version, so a bundle already
            // cached with that hash loads from Unity's cache.
            using (WWW www = WWW.LoadFromCacheOrDownload(url, request.Value))
            {
                // Wait for download to complete
                float start = Time.time;
                // Each bundle gets 300 seconds of Time.time. A timeout or an error only logs or
                // leaves the hash unrecorded, and the loop moves on, so that bundle is requested
                // again on a later run.
                while ((Time.time - start) < 300f && !www.isDone)
                {
                    if (!iIsFirstAssests){
                        SceneCtrl.GetInstance().showDownloading(www.progress, count, requestList.Count);
                    }

                    yield return www.progress;
                }

                // Verify that the download completed.
                if (!www.isDone){
                    Debug.LogError("Download was timeout.");
                } 
                else if (string.IsNullOrEmpty(www.error)){
                    // The hash is recorded only after a download without an error. This is what lets the
                    // skip check above treat the bundle as current.
                    PlayerPrefs.SetString(request.Key, request.Value.ToString());
                }
            }

            // count advances for every bundle, failed ones included, so the progress count reaches
            // the list size.
            count++;

        }

        //初回起動時のアセットバンドルの場合はダウンロード画面を表示しないため、
        //次の画面では表示されないよう位置をしておく
        if(!iIsFirstAssests){
            // Moves the shared download overlay to y = -425 / 2 = -212.5 for later screens, after
            // closeNoticeIndication had placed it at -25 for this download.
            SceneCtrl.GetInstance()._overlayUI._downloading.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, -425.0f/2.0f, 0);
            SceneCtrl.GetInstance().hideDownloading();
            //ダウンロードが完了したら次のStepへ
            readData();
        }
    }

    void readData() {
        // Requests the terms page for m_UserId with web type 2; finishTermsOfServiceAPI receives
        // the URL and waits for the prologue before showing it.
        StartCoroutine(m_WebViewDataCtrl.loadAsyc(m_UserId,URL, 2, false, finishTermsOfServiceAPI));
    }

    /* --------------------------------------------- */
    //	Controll WebView method
    /* --------------------------------------------- */
    /// <summary>
    /// 利用規約WebView作成
    /// </summary>
    /// <param name="iUrl"></param>
    void createWebViewPopup(string iUrl) {
        float y = 0;
        // Any earlier terms popup is destroyed first so only one exists, since reject followed by
        // the notice's OK rebuilds it.
        if (m_WebViewPopup != null) {
            Destroy(m_WebViewPopup.gameObject);
        }

        // Fixed panel height for the terms popup.
        y = 1480;

        m_WebViewPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_WebViewPopup.name = "WebViewDetail";
        m_WebViewPopup.setPrefab(m_WebViewDetail);

        GameObject aContainer = m_WebViewPopup.getPrefab();
        // The WebViewCtrl sits on the detail prefab placed inside the popup, so it can only be
        // fetched after setPrefab.
        m_WebViewPopupCtrl = aContainer.GetComponent<WebViewCtrl>();
        m_popupCtrl.setParent(m_WebViewPopup.transform);

        m_WebViewPopup.setCansel(false);
        m_WebViewPopup.setTitle("利用規約");
        m_WebViewPopup.setPanel(new Vector2(-60, y));
        m_WebViewPopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));
        m_WebViewPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_WebViewPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
        m_WebViewPopup.setMessageType(PopupBase.MessageType.Simple);
        m_WebViewPopup.setMessageArea(false);
        m_WebViewPopup.setMessageTxt(false);
        m_WebViewPopup.setAcceptButtonText("同意する", false);
        m_WebViewPopup.setRejectButtonText("同意しない", false);

        // Accepting closes the web view, destroys the popup, swaps the prologue for the title
        // display and starts the logo loop.
        m_WebViewPopup.setOnAcceptEvent(()=>
            {
                m_WebViewPopupCtrl.closeWebView();
                m_WebViewPopup.close();
                Destroy(m_WebViewPopup.gameObject);

                m_IndicateObjects[1].gameObject.SetActive(false);
                m_IndicateObjects[0].gameObject.SetActive(true);
                m_LogoAnimation.Rebind();
                m_LogoAnimation.Play("TitleLogoBounsAnimation");
                StartCoroutine(countTimer(ANIM_WAITTIME));
            });

        // Rejecting shows the terms notice (type 0), whose OK requests the terms again, so the
        // player cannot pass the title without agreeing.
        m_WebViewPopup.setOnRejectEvent(()=>
            {
                m_WebViewPopupCtrl.closeWebView();
                m_WebViewPopup.close();
                Destroy(m_WebViewPopup.gameObject);
                createAPIResultPopup(0);
            });

        // The OK button starts disabled and is handed to openWebView together with the URL.
        m_WebViewPopup._btnOK.enabled = false;
        m_WebViewPopupCtrl.openWebView(aContainer.transform, iUrl, m_WebViewPopup._btnOK);
    }

    /// <summary>
    /// InfoPopup作成
    /// </summary>
    void createInfoPopup() {
        string aTitle    = string.Empty;
        int    aCharLimit   = 0;
        string aPlaceholder = string.Empty;
        Vector2 aRect    = new Vector2(0, 0);

        aTitle = "名前作成";
        aPlaceholder = "ユーザ名を入力してください。";
        // Names are limited to 10 characters in an input field sized 700 by 80.
        aCharLimit = 10;
        aRect  = new Vector2(700, 80);


        if (m_UserInfoChangePopup != null) {
            Destroy(m_UserInfoChangePopup.gameObject);
        }

        m_UserInfoChangePopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_UserInfoChangePopup.name = "UserInfoDetail";
        m_UserInfoChangePopup.setPrefab(m_UserInfoChangeDetail);

        GameObject aContainer = m_UserInfoChangePopup.getPrefab();
        m_UserInfoChangeDetailCtrl = aContainer.GetComponent<UserInfoChangeDetailCtrl>();
        m_popupCtrl.setParent(m_UserInfoChangePopup.transform);
        m_UserInfoChangePopup.setCansel(false);
        m_UserInfoChangePopup.setTitle(aTitle);
        m_UserInfoChangePopup.setPanel(new Vector2(-160, 800));
        m_UserInfoChangePopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));
        m_UserInfoChangePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_UserInfoChangePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_UserInfoChangePopup.setMessageType(PopupBase.MessageType.Simple);
        m_UserInfoChangePopup.setMessageArea(false);
        m_UserInfoChangePopup.setMessageTxt(false);
        m_UserInfoChangePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_UserInfoChangePopup.setOKButtonText("OK", false);
        m_UserInfoChangePopup.setOnOKEvent(()=>
            {
                onClickBtnToCreateUser();
            });
        // OK stays disabled until the detail control reports through changeOkBtnInterractable that
        // the input allows it.
        m_UserInfoChangePopup._btnOK.interactable = false;
        m_UserInfoChangeDetailCtrl.initializeInputField(aCharLimit, aPlaceholder, aRect, true);
        m_UserInfoChangeDetailCtrl.changeInput(changeOkBtnInterractable);
        m_UserInfoChangePopup.open();
    }

    /// <summary>
    /// お問い合わせポップアップ作成
    /// </summary>
    void createContactPopup(string iSubTitle, string iMessage, string iUrl) {
        if (m_ContactUpPopup != null) {
            Destroy(m_ContactUpPopup.gameObject);
        }

        // Built from the subtitle prefab, so CommonSubTitleDGPopupCtrl is read from the same
        // object to set the subtitle.
        m_ContactUpPopup = Instantiate(m_ResDetail).GetComponent<CommonDGPopupCtrl>();
        m_ContactUpPopup.name = "ContactUsDetail";
        m_ContactUpPopup.gameObject.GetComponent<CommonSubTitleDGPopupCtrl>().SubTitle = iSubTitle;
        m_popupCtrl.setParent(m_ContactUpPopup.transform);
        m_ContactUpPopup.setTitle("サポート");
        m_ContactUpPopup.setPanel(new Vector2(-160, 850));
        m_ContactUpPopup.setMessage(new Vector2(0, 0), new Vector2(-80, -320));
        m_ContactUpPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_ContactUpPopup.setMessageType(PopupBase.MessageType.Simple);
        m_ContactUpPopup.setMessageArea(true);
        m_ContactUpPopup.setMessageTxt(true);
        m_ContactUpPopup.setMessage(iMessage);
        m_ContactUpPopup.setCansel(true);
        m_ContactUpPopup.setOnCanselEvent(()=>
            {
                AppCtrl.sendAnalyticsLog("SUPPORT_DIALOG", "CLOSE");
                m_ContactUpPopup.close();
            });
        m_ContactUpPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ContactUpPopup.setOKButtonText("お問い合わせ", false);
        m_ContactUpPopup.setOnOKEvent(()=>
            {
                AppCtrl.sendAnalyticsLog("SUPPORT_DIALOG", "DONE");
                //userID の初期化
                m_UserId = 0;
                //ユーザーが登録されていない場合設定するクエリは以下の通り
                if (new UserDataCtrl().getUser() == null) {
                    // Without a stored user, 0 is sent for both user and inquiry id; OS, app
                    // version and device model are always added. AbsoluteUri gives the escaped
                    // form, so characters such as spaces in those values are percent-encoded.
                    Uri aUri = new Uri(iUrl + "?u=" + 0 + "&o=" + SystemInfo.operatingSystem + "&v=" + Application.version + "&i=" + 0 + "&d=" + SystemInfo.deviceModel );
                    Application.OpenURL(aUri.AbsoluteUri);
                }
                //それ以外の場合は
                else {
                    // With a stored user, the user name and inquiry id replace the zeros.
                    Uri aUri = new Uri(iUrl + "?u=" + new UserDataCtrl().getUser().user_name + "&o=" + SystemInfo.operatingSystem + "&v=" + Application.version + "&i=" + new UserDataCtrl().getUser().inquiry_id + "&d=" + SystemInfo.deviceModel );
                    Application.OpenURL(aUri.AbsoluteUri);
                }
            });
    }

    /// <summary>
    /// Type 0 is the terms notice, 1 the registration-complete notice, 2 the forbidden-input or
    /// failed-request notice; any other value builds an untitled popup whose OK does nothing. The
    /// previous result popup is destroyed first.
    /// </summary>
    void createAPIResultPopup(int iResultType) {
        m_TouchGuardObject.gameObject.SetActive(false);
        string aContainer = string.Empty;
        string aTitle     = string.Empty;
        string aSubTitle  = string.Empty;
        string aMessage   = string.Empty;
        string aOkBtn     = string.Empty;
        float  y = 0;

        switch (iResultType) {
        case 0: //利用規約
            aContainer = "TermsOfServiceDGPopup";
            aTitle     = "利用規約";
            aSubTitle  = "利用規約について";
            y = 750;
            aMessage   = "ゲームをプレイするには、\n利用規約をご確認のうえ\n同意していただく必要があります。";
            aOkBtn     = "OK";
            break;
        case 1: //名前作成
            // Raised while the completion popup is up; its OK handler lowers it again before the
            // scene change.
            SceneCtrl.GetInstance().m_PopupNotDeleteFlag = true;
            aContainer = "NameCreateFinishDGPopup";
            aTitle     = "名前作成";
            aSubTitle  = "ユーザ登録が完了いたしました。";
            y = 750;
            aMessage   = "ゲームを開始するには\n\nOKボタンを押してください。";
            aOkBtn     = "OK";
            break;
        case 2://禁止語入力
            aContainer = "UserCreateErrorFinishDGPopup";
            aTitle     = "入力禁止文字";
            aSubTitle  = "";
            y = 750;
            aMessage   = "入力内容に使用禁止文字が含まれています。";
            aOkBtn     = "OK";
            break;
        default:
                break;
        }

        if (m_ResPopup != null) {
            Destroy(m_ResPopup.gameObject);
        }

        m_ResPopup = Instantiate(m_ResDetail).GetComponent<CommonDGPopupCtrl>();
        m_ResPopup.name = aContainer;
        m_ResPopup.gameObject.GetComponent<CommonSubTitleDGPopupCtrl>().SubTitle = aSubTitle;
        m_popupCtrl.setParent(m_ResPopup.transform);
        m_ResPopup.setPanel(new Vector2(-160, y));
        m_ResPopup.setMessage(new Vector2(0, 10), new Vector2(-100, -380));
        m_ResPopup.setCansel(false);
        m_ResPopup.setTitle(aTitle);
        m_ResPopup.setMessage(aMessage);
        m_ResPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        m_ResPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ResPopup.setMessageType(PopupBase.MessageType.Simple);
        m_ResPopup.setMessageArea(true);
        m_ResPopup.setMessageTxt(true);
        m_ResPopup.open();
        // The OK handler is attached after open and reads the iResultType captured by the lambda.
        m_ResPopup.setOnOKEvent(()=>
            {
                switch (iResultType) {
                case 0:
                        // Requests the terms again, which leads back to a fresh web view popup.
                        readData();
                        m_ResPopup.close();
                    break;
                case 1:
                    SceneCtrl.GetInstance().m_PopupNotDeleteFlag = false;
                    m_ResPopup.close();
                    AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc04Loading")._index);
                    break;
                case 2:
                    m_ResPopup.close();
                    break;
                default:
                    break;
                }
            });
        m_ResPopup.setOKButtonText(aOkBtn, false);
    }

    string getOSType()
    {
        // Maps the running platform to a code: Android "1", iPhone "2", Windows player or editor
        // "9"; anything else keeps "-1".
        string returnValue = "-1"; // Set to invalid value
        
        if( Application.platform == RuntimePlatform.Android )
        {
            returnValue = "1";
        }
        else if ( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            returnValue = "2";
        }
        else if ( Application.platform == RuntimePlatform.WindowsPlayer ||
               Application.platform == RuntimePlatform.WindowsEditor)
        {
            returnValue = "9";
        }
        
        return returnValue;
    }

    /// <summary>
    /// Debug user switch: looks the id up and, on success, stores that user and reloads this title
    /// scene so Start reads the new user.
    /// </summary>
    IEnumerator changeUserAsync(int iUserId){
        //読み込みマスク表示
        SceneCtrl.GetInstance().startLoading();
        //ユーザ検索を実行
        var aIterator = new UserDataCtrl().getUserInfoAsync(iUserId);
        // The fetched user is read from the iterator's Current once the iteration finishes.
        yield return aIterator;
        //UserのEntityを取得
        TUserVEntity aUser = aIterator.Current as TUserVEntity;
        //userがnullの場合にはメッセージを表示させて処理を抜ける。
        //めったにないことだと思いますが、通信が重ければユーザ情報がnullで帰ってくることもなくはない・・
        if (aUser == null) {
            m_InvalidMessage.enabled = true;
        }else if (aUser != null) {//userがnull以外の場合はuserの書き換えを実行してSC02表示させる
            new UserDataCtrl().replaceUser(aUser);
            AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc03Title")._index);
        }
        //読み込みマスク非表示
        SceneCtrl.GetInstance().stopLoading();
        yield break;
    }

    /* --------------------------------------------- */
    //	sound method
    /* --------------------------------------------- */
    public void settingSound() {
        // With no stored user both sound flags are forced on. The BGM flag then sets BGM and
        // jingle volume and the SE flag sets SE and voice volume, each to either 0 or 1.
        var aSaveData = SaveData.GetInstance();
        var aUser     = new UserDataCtrl().getUser();
        //BGM、SEがnilの場合
        if (aUser == null) {
            //ONにする
            aSaveData.set(_prefix,_keyB,true);
            aSaveData.set(_prefix,_keyS,true);
        }

        if(!aSaveData.get(PREFIX, KEY_B, false)){
            SoundManager.GetInstance().setBGMVolume(0);
            SoundManager.GetInstance().setJingleVolume(0);
        }
        else{
            SoundManager.GetInstance().setBGMVolume(1);
            SoundManager.GetInstance().setJingleVolume(1);
        }

        if(!aSaveData.get(PREFIX, KEY_S, false)){
            SoundManager.GetInstance().setSEVolume(0);
            SoundManager.GetInstance().setVoiceVolume(0);
        }
        else{
            SoundManager.GetInstance().setSEVolume(1);
            SoundManager.GetInstance().setVoiceVolume(1);
        }
    }

    /* --------------------------------------------- */
    //	corutine back
    /* --------------------------------------------- */
    IEnumerator closeNoticeIndication()
    {
        // With a name still to create, it subscribes to the prologue finish and downloads every
        // bundle, which chains into readData and the terms popup; otherwise it shows the title and
        // starts the logo loop directly.
        if(m_InitialActivationFlag){
            PrologueCtrl aPrologueCtrl = m_IndicateObjects[1].gameObject.GetComponent<PrologueCtrl>();
            aPrologueCtrl.onPrologueFinish += (finishPrologueMode);
            // Places the shared download overlay at y = -25 for this download.
            SceneCtrl.GetInstance()._overlayUI._downloading.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, -50/2.0f, 0);

            //初起動時のアセットダウンロード
            yield return downloadAsync();
        }
        else{
            m_IndicateObjects[1].gameObject.SetActive(false);
            m_IndicateObjects[0].gameObject.SetActive(true);
            m_LogoAnimation.Rebind();
            m_LogoAnimation.Play("TitleLogoBounsAnimation");
            StartCoroutine(countTimer(ANIM_WAITTIME));
            yield break;
        }
    }
    /// ユーザ名入力時に発生するイベント
    void changeOkBtnInterractable(bool value){
        m_UserInfoChangePopup._btnOK.interactable = value;
    }
    /// <summary>
    /// Waits iSeconds, then calls animStart, which starts this coroutine again and keeps the logo
    /// replaying.
    /// </summary>
    IEnumerator countTimer(float iSeconds)
    {
        if(onePlaySoundFlag){
                var individualResource = ResourcePath.audio;
                AssetBundleLoadAssetOperation request = null;
                // The voice clip is loaded by path under the asset bundle voice root.
                request = AssetBundleManager.LoadAssetAsync<AudioClip>(Path.Combine(individualResource._voice._voicesRoot, "OCV001"));
                yield return request;
                SoundManager.GetInstance().playSE(request.GetAsset<AudioClip>());
                onePlaySoundFlag = false;
        }

        yield return new WaitForSeconds(iSeconds);
        animStart();
    }

    /* --------------------------------------------- */
    //	Supprt method
    /* --------------------------------------------- */
    void animStart(){
        //処理
        m_LogoAnimation.Rebind();
        m_LogoAnimation.Play("TitleLogoBounsAnimation");
        StartCoroutine(countTimer(ANIM_WAITTIME));
    }

    IEnumerator setUserAsync(int iUserId)
    {
        // Refreshes the id and inquiry labels from the user fetched for iUserId.
        var aIterator = new UserDataCtrl().getUserInfoAsync(iUserId);
        yield return aIterator;
        TUserVEntity aUser = aIterator.Current as TUserVEntity;
        m_TxtUserId.text = string.Format("ID: {0:0}", aUser.user_id );
        m_TxtInquiryId.text = "お問い合わせID:" + aUser.inquiry_id;
        yield break;
    }

    // ユーザ作成
    IEnumerator createUserAsync(){
        var aDataCtrl = new UserDataCtrl();
        // Requests a new user and reads it back from the same controller; a null user shows popup
        // type 2 and stops.
        new APILogger().Log("Request new user");
        var aIterator = aDataCtrl.requestNewUserAsync();
        yield return aIterator;
        //TEntity の取得に失敗したらこの処理を抜ける
        TUserVEntity aUser = aDataCtrl.getUser();
        // On success the entered name, trimmed of trailing whitespace by TrimEnd with an empty
        // character list, is saved for that user id in a separate coroutine.
        if (aUser == null) {
            createAPIResultPopup(2);
            yield break;
        }
        //入力値を file global 変数格納
        string aStr = m_UserInfoChangeDetailCtrl.getInputText().TrimEnd(new char[] { });
        //ユーザ情報書き換え実行
        StartCoroutine(saveData( aUser.user_id, aStr));
        yield break;
    }

    //Mobile Suicheページへ遷移する
    IEnumerator changeMobileSwitchScene(){
        // Requests the system status with m_Lang; finishNotSystemLimit uses the return code to
        // decide whether to leave for the mobile-switch scene.
        yield return SystemDataCtrl.Instance.requestSystemStatusAsync(m_Lang, finishNotSystemLimit);
    }

    /// <summary>
    /// Ignores the web type and view flag and only passes the URL on.
    /// </summary>
    void finishTermsOfServiceAPI(string iUrl, int iWebType, bool iViewFlag){
        StartCoroutine(finishPrologue(iUrl));
    }

    public void finishPrologueMode(bool iFlag){
        m_FinishPrologue = iFlag;
    }

    //プロローグが終わるまで待機
    IEnumerator finishPrologue(string iUrl){
        // WaitWhile checks the flag once per frame until the prologue reports its finish.
        yield return new WaitWhile( () => !m_FinishPrologue );
        createWebViewPopup(iUrl);
        m_WebViewPopup.open();
    }
    /// <summary>
    /// Return code 0 means the name was saved: push registration follows and its callback completes
    /// setup. Any other code shows popup type 2.
    /// </summary>
    public void requestApiFinishedCoroutine(int iUserId, int iReturnCD, int iApiType) {
        if (iReturnCD == 0) {
            m_SNSExample.onFCMFinish += (finishTokenApi);
            m_SNSExample.RegisterDevice();
        }
        else {
            createAPIResultPopup(2);
        }
    }
    /// <summary>
    /// Every return code, unknown ones included, only logs and then calls setStart, so a token
    /// failure does not stop registration.
    /// </summary>
    void finishTokenApi(int iReturnCd) {
        switch (iReturnCd) {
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
        setStart();
    }
    /// <summary>
    /// Codes 900 and 901 keep the player on the title; every other code moves to Sc05MobileSwitch.
    /// </summary>
    void finishNotSystemLimit(int iReturnCd) {
        switch (iReturnCd) {
            case 900:
                break;
            case 901:
                break;
            default:
                AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc05MobileSwitch")._index);
                break;
        }
    }
    /// <summary>
    /// Shows the completion popup, refreshes the labels, and clears KEY_FL, saving at once so the
    /// name step is not requested again.
    /// </summary>
    void setStart() {
        createAPIResultPopup(1);
        StartCoroutine(setUserAsync(new UserDataCtrl().getUser().user_id));
        SaveData.GetInstance().set(PREFIX, KEY_FL, false);
        //プレイヤーデータのセーブ
        PlayerPrefs.Save();
    }

    /* --------------------------------------------- */
    //	public
    /* --------------------------------------------- */
    /// <summary>ユーザ名更新用フラグの書き換え</summary>
    public void setInitialActivation(){
        // Marks that a user name must be created on the next title visit.
        SaveData.GetInstance().set(PREFIX, KEY_FL, true);
        //プレイヤーデータのセーブ
        PlayerPrefs.Save();
    }

    /// <summary>ログイン用フラグの書き換え</summary>
    public void resetLogIn(){
        // Makes the next onInitialize take the first-login path again.
        SaveData.GetInstance().set(PREFIX, KEY_L, false);
        //プレイヤーデータのセーブ
        PlayerPrefs.Save();
    }

    /// <summary>遷移系ボタンの挙動設定</summary>
    public void onClickBtnToLoading()
    {
        AppCtrl.sendAnalyticsLog("TITLE", "START");
        // The flag read in onInitialize decides between name entry first and going straight to the
        // loading scene.
        if (m_InitialActivationFlag){
            createInfoPopup();
        }
        else{
            AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc04Loading")._index);
        }
    }

    public void onClickBtnToMobileSwitch() {
        AppCtrl.sendAnalyticsLog("TITLE", "MOBILE_SWITCH");
        StartCoroutine(changeMobileSwitchScene());
    }

    /// <summary>サポートページ表示</summary>
    public void onClickBtnToContact() {
        AppCtrl.sendAnalyticsLog("TITLE", "CONNTACT");
        // The first tap fetches the support content; later taps reopen the kept popup.
        if (m_ContactUpPopup == null) {
            StartCoroutine(readContactUp());
        } else {
            m_ContactUpPopup.open();
        }
    }

    IEnumerator readContactUp() {
        var aOpenWith = new Dictionary<string, object>();
        // os_type is sent with the value "Japanese", the same as m_Lang.
        aOpenWith.Add("os_type", "Japanese");
        yield return AcquisitionDataCtrl.Instance.loadEntityAsync(SURL, aOpenWith , returnContactValues);
    }
    public void returnContactValues(Dictionary<string, object> iData) {
        // The dictionary indexer throws if return_cd, title, message or url is missing.
        createContact(Convert.ToInt32(iData["return_cd"]), iData["title"].ToString(), iData["message"].ToString(), iData["url"].ToString());
    }
    public void createContact(int re,string iSubTitle,string iMessage,string iUrl) {
        // While SceneCtrl's processing flag is set the popup is neither built nor opened, so
        // m_ContactUpPopup stays null and the next tap requests again.
        if (!SceneCtrl.GetInstance()._processingFlag) {
            createContactPopup(iSubTitle,iMessage,iUrl);
            m_ContactUpPopup.open();
        }
    }

    void onClickBtnToCreateUser(){
        // The touch guard stays up until a result popup hides it in createAPIResultPopup.
        m_TouchGuardObject.gameObject.SetActive(true);
        StartCoroutine(createUserAsync());
    }

    public void onClickBtnToPushTestOpen()
    {
        m_IndicateObjects[2].gameObject.SetActive(true);
    }

    public void onClickBtnToPushTestClose()
    {
        m_IndicateObjects[2].gameObject.SetActive(false);
    }

    void OnDestroy() {
        // Destroys every child under the shared popup controller's transform, where this scene's
        // popups were placed with setParent.
        foreach (Transform item in m_popupCtrl.transform) {
            Destroy(item.gameObject);
        }
    }
}
