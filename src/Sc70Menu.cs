/*
 * Drives a menu scene whose buttons lead to other scenes, to web pages or to popups.
 * Initialization locks the header's menu button, caches the user id and shared controllers, and
 * loads three popup prefabs, which must be loaded before any popup is built. Web buttons pass an
 * integer that indexes the two text enums. The resulting request through WebViewDataCtrl ends in
 * finishAPI, which shows the page in a popup or hands the URL to the system browser. The support
 * index instead fetches contact texts from the server and shows a popup whose OK button opens an
 * inquiry URL carrying user and device details.
 */
using UnityEngine;
using System.Collections;
using EnumExtension;
using System.Collections.Generic;

public class Sc70Menu : SceneBase
{
	/// <summary>
	/// Replaced in onInitialize by the shared popup controller, which becomes the parent of each
	/// popup built here.
	/// </summary>
	[SerializeField] private PopupCtrl _popupCtrl;

    /// <summary>
    /// Prefab templates filled by onInitialize; the create methods instantiate from them, so popups
    /// can only be built once initialization has finished.
    /// </summary>
    private GameObject m_PopupCommonDG;
    private GameObject m_PupupSubTitleDG;
    private GameObject m_WebViewDetail;

    /// <summary>
    /// Current popup instances; each create method destroys the previous one before building a new
    /// one.
    /// </summary>
    private CommonDGPopupCtrl m_ContactUpPopup;
    private CommonDGPopupCtrl m_WebViewPopup;
    private WebViewCtrl m_WebViewPopupCtrl;
    private WebViewDataCtrl m_WebViewDataCtrl;

    /// <summary>
    /// Sent with every web data request; read from the user record at start and set to 0 by the
    /// contact popup's OK button.
    /// </summary>
    private int m_UserId;

    private static readonly string SURL = "ss/gspt";

    /// <summary>
    /// Both enums are indexed by the same integer from the buttons, so their first four members
    /// keep the same order: index 2 gives the TOS title text and the URL key html_tos.
    /// </summary>
    [System.Flags]
    private enum TitleType
    {
        [EnumText("ヘルプ")] HELP,
        [EnumText("サポート")] SUPPORT,
        [EnumText("利用規約")] TOS,
        [EnumText("ライセンス")] LICENSE,
    }

    [System.Flags]
    private enum UrlType
    {
        [EnumText("html_help")] HELP,
        [EnumText("html_support")] SUPPORT,
        [EnumText("html_tos")] TOS,
        [EnumText("html_license")] LICENSE,
        [EnumText("html_site")] SITE,
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Locks the header menu button while this menu is shown; OnDisable unlocks it.
    /// </summary>
    protected override IEnumerator onInitialize()
    {
		SceneCtrl.GetInstance()._sharedUI._headerCtrl.enabled = true;
        SceneCtrl.GetInstance()._sharedUI._headerCtrl.interactableMenuButtom(false);

        m_UserId = new UserDataCtrl().getUser().user_id;

        _popupCtrl = SceneCtrl.GetInstance()._sharedUI._popupCtrl;
        m_WebViewDataCtrl = WebViewDataCtrl.Instance;

        // Each load is awaited before the next one starts, so the three prefabs load one after
        // another.
        var request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return request;

        var aRequestSubTitleDG = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonSubTitleDG);
        yield return aRequestSubTitleDG;

        var aRequestWebViewDetail = Resources.LoadAsync<GameObject>(ResourcePath.menu._menuWebViewDetail);
        yield return aRequestWebViewDetail;

        // Read only after all three loads are done; a load that finds nothing leaves its field
        // null.
        m_PopupCommonDG = request.asset as GameObject;
        m_PupupSubTitleDG = aRequestSubTitleDG.asset as GameObject;
        m_WebViewDetail = aRequestWebViewDetail.asset as GameObject;
    }

    protected override IEnumerator onTerminate()
    {
        return base.onTerminate();
    }

    /// <summary>
    /// Runs the request as a coroutine on this scene and passes finishAPI as the completion
    /// callback.
    /// </summary>
    private void readData(string iUrl, int iWebType, bool iViewFlag)
    {
        StartCoroutine(m_WebViewDataCtrl.loadAsyc(m_UserId, iUrl, iWebType, iViewFlag, finishAPI));
    }

    /// <summary>
    /// A true flag shows the URL inside a popup built from the web view prefab; false opens it
    /// outside the app with Application.OpenURL.
    /// </summary>
    private void finishAPI(string iUrl, int iWebType, bool iViewFlag)
    {
        if (iViewFlag)
        {
            createWebViewPopup(iUrl, iWebType);
            m_WebViewPopup.open();
        }
        else
        {
            Application.OpenURL(iUrl);
        }
    }

    private void DefaultMall()
    {
        Debug.Log("DefaultMaller");
    }

    ////----  popup  ----////
    private void createWebViewPopup(string iUrl, int iWebType)
    {
        var aSetTitle = string.Empty;
        int aHeight = 0;

        // Keeps one web view popup at a time; Unity's null check treats an already destroyed popup
        // as null, so one removed by its own buttons is skipped.
        if (m_WebViewPopup != null)
        {
            Destroy(m_WebViewPopup.gameObject);
        }

        aHeight = 1480;
        // Turns the button index into a title: 0 HELP, 1 SUPPORT, 2 TOS, 3 LICENSE, with GetText
        // reading the EnumText attribute.
        TitleType aType = (TitleType)System.Enum.ToObject(typeof(TitleType), iWebType);
        aSetTitle = aType.GetText();

        m_WebViewPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_WebViewPopup.name = "WebViewDetail";
        m_WebViewPopup.setPrefab(m_WebViewDetail);

        // The web view component comes from the object returned by getPrefab, not from the popup
        // shell, and it is the one that receives the URL.
        GameObject aPrefab = m_WebViewPopup.getPrefab();
        m_WebViewPopupCtrl = aPrefab.GetComponent<WebViewCtrl>();

        _popupCtrl.setParent(m_WebViewPopup.transform);

        m_WebViewPopup.setTitle(aSetTitle);

        m_WebViewPopup.setPanel(new Vector2(-60, aHeight));
        m_WebViewPopup.setMessage(new Vector2(0f, 30f), new Vector2(-80f, -320f));
        m_WebViewPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);

        m_WebViewPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);

        m_WebViewPopup.setMessageType(PopupBase.MessageType.Simple);
        m_WebViewPopup.setMessageArea(false);
        m_WebViewPopup.setMessageTxt(false);

        //キャンセルボタン処理
        m_WebViewPopup.setCansel(true);
        // Cancel and OK run the same steps in this order: shut the web view, close the popup, then
        // destroy its object.
        m_WebViewPopup.setOnCanselEvent(() =>
        {
            m_WebViewPopupCtrl.closeWebView();
            m_WebViewPopup.close();
            Destroy(m_WebViewPopup.gameObject);
        });

        //OKボタンは闇に葬る
        m_WebViewPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_WebViewPopup.setOKButtonText("OK", false);
        m_WebViewPopup.setOnOKEvent(() =>
        {
            m_WebViewPopupCtrl.closeWebView();
            m_WebViewPopup.close();
            Destroy(m_WebViewPopup.gameObject);
        });
        // OK starts disabled and is handed to openWebView with the URL, so WebViewCtrl decides
        // when it becomes usable.
        m_WebViewPopup._btnOK.enabled = false;

        m_WebViewPopupCtrl.openWebView(aPrefab.transform, iUrl, m_WebViewPopup._btnOK);
    }

    private void createContactPopup(string iSubTitle, string iMessage, string iUrl)
    {
        if (m_ContactUpPopup != null)
        {
            Destroy(m_ContactUpPopup.gameObject);
        }

        // Uses the subtitle variant of the dialog prefab, whose CommonSubTitleDGPopupCtrl
        // component holds the subtitle text.
        m_ContactUpPopup = Instantiate(m_PupupSubTitleDG).GetComponent<CommonDGPopupCtrl>();
        m_ContactUpPopup.name = "ContactUsDetail";

        // サブタイトル
        m_ContactUpPopup.gameObject.GetComponent<CommonSubTitleDGPopupCtrl>().SubTitle = iSubTitle;
        _popupCtrl.setParent(m_ContactUpPopup.transform);

        m_ContactUpPopup.setTitle("サポート");
        m_ContactUpPopup.setPanel(new Vector2(-160, 850));
        m_ContactUpPopup.setMessage(new Vector2(0f, 0f), new Vector2(-80f, -320f));
        m_ContactUpPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);

        m_ContactUpPopup.setMessageType(PopupBase.MessageType.Simple);
        m_ContactUpPopup.setMessageArea(true);
        m_ContactUpPopup.setMessageTxt(true);
        m_ContactUpPopup.setMessage(iMessage);

        m_ContactUpPopup.setCansel(true);
        // Cancel only closes the popup; its object stays until the next createContactPopup call
        // destroys it.
        m_ContactUpPopup.setOnCanselEvent(() =>
        {
            m_ContactUpPopup.close();
        });

        m_ContactUpPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ContactUpPopup.setOKButtonText("お問い合わせ", false);
        m_ContactUpPopup.setOnOKEvent(() =>
        {
            // Any later readData call in this scene therefore sends 0 as the user id.
            m_UserId = 0;

            // With no user record, u and i are sent as 0; otherwise they carry the user's name and
            // inquiry id. OS, app version and device model are added either way, and AbsoluteUri
            // gives the escaped form of the built string.
            if (new UserDataCtrl().getUser() == null)
            {
                System.Uri fooUri = new System.Uri(iUrl + "?u=" + 0 + "&o=" + SystemInfo.operatingSystem + "&v=" + Application.version + "&i=" + 0 + "&d=" + SystemInfo.deviceModel);
                Application.OpenURL(fooUri.AbsoluteUri);
            }
            else
            {
                System.Uri fooUri = new System.Uri(iUrl + "?u=" + new UserDataCtrl().getUser().user_name + "&o=" + SystemInfo.operatingSystem + "&v=" + Application.version + "&i=" + new UserDataCtrl().getUser().inquiry_id + "&d=" + SystemInfo.deviceModel);
                Application.OpenURL(fooUri.AbsoluteUri);
            }
        });

    }

    /// <summary>
    /// Asks the server at SURL for the support popup's texts, sending an os_type parameter, with
    /// returnContactValues as the callback.
    /// </summary>
    private IEnumerator readContactUp()
    {
        var aOpenWith = new Dictionary<string, object>();

        aOpenWith.Add("os_type", "Japanese");

        yield return AcquisitionDataCtrl.Instance.loadEntityAsync(SURL, aOpenWith, returnContactValues);

    }

    /// <summary>
    /// Expects the keys return_cd, title, message and url; a missing key throws, and return_cd must
    /// convert to an int.
    /// </summary>
    public void returnContactValues(Dictionary<string, object> iData)
    {
        //create パラメータセット
        createContact(System.Convert.ToInt32(iData["return_cd"]),
                       iData["title"].ToString(),
                       iData["message"].ToString(),
                       iData["url"].ToString());

    }

    public void createContact(int re, string iSubTitle, string iMessage, string iUrl)
    {
        createContactPopup(iSubTitle, iMessage, iUrl);
        m_ContactUpPopup.open();
    }

    //---ボタン---//
    public void onClickBtnToUserInfo()
    {
        // Each navigation button looks up a scene's build index by its name and loads it through
        // AppSceneManager.
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc71UserInfo")._index);
    }

    public void onClickBtnToUserItems()
    {
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc72UserItems")._index);
    }

	public void onClickBtnToMyAlbum()
	{
		AppSceneManager.GetInstance ().changeScene (BuildScenes.instance.getBuildScene ("Sc74MyAlbum")._index);
	}

	public void onClickBtnToFriends()
	{
		AppSceneManager.GetInstance ().changeScene (BuildScenes.instance.getBuildScene ("Sc75Friends")._index);
	}

	public void onClickBtnToInvitation()
	{
		AppSceneManager.GetInstance ().changeScene (BuildScenes.instance.getBuildScene ("Sc76Invitation")._index);
	}

	public void onClickBtnToOptionSetting()
	{
		AppSceneManager.GetInstance ().changeScene (BuildScenes.instance.getBuildScene ("Sc77OptionSetting")._index);
	}

    /// <summary>
    /// Index 4, for example, gives UrlType.SITE and the key html_site, which readData sends with
    /// the view flag false, so the page opens in the system browser.
    /// </summary>
    public void onClickBtnToWebSite(int iWebType)
    {
        UrlType aType = (UrlType)System.Enum.ToObject(typeof(UrlType), iWebType);

        readData(aType.GetText(), iWebType, false);
    }

    public void onClickBtnToTittle()
    {
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc03Title")._index);
    }

    //ヘルプ、サポート、利用規約、ライセンス
    public void onClickBtnToWebView(int iWebType)
    {
        // Index 1 is SUPPORT, which shows the contact popup instead of a web page.
        if (iWebType == 1)
        {
            StartCoroutine(readContactUp());
        }
        else
        {
            // Index 0, for example, sends html_help with the view flag true and ends in a web view
            // popup titled from TitleType.HELP.
            UrlType aType = (UrlType)System.Enum.ToObject(typeof(UrlType), iWebType);
            readData(aType.GetText(), iWebType, true);
        }
    }

    /// <summary>
    /// Undoes the header lock from onInitialize and removes any web view popup still present; the
    /// contact popup is not destroyed here.
    /// </summary>
    void OnDisable()
    {
        SceneCtrl.GetInstance()._sharedUI._headerCtrl.enabled = true;
        SceneCtrl.GetInstance()._sharedUI._headerCtrl.interactableMenuButtom(true);

        if (m_WebViewPopup != null)
        {
            Destroy(m_WebViewPopup.gameObject);
        }
    }
}
