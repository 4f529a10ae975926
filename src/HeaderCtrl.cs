/*
 * Drives a header bar that shows gold (paid plus free), coins and action points, with buttons to
 * reach a loading scene or a menu scene and to buy gold or AP through a store popup. refresh reads
 * the cached user from UserDataCtrl and writes the money texts. It then requests server time
 * asynchronously and gets the AP back through updateAP, which fills the AP icons and restarts a
 * single countdown using timing methods from the base class. OnEnable subscribes refresh to
 * user-replaced and AP-recovery events, and OnDisable removes them. Start wires the buttons and
 * begins loading the popup prefabs; the buy buttons wait for that load to set m_WasInitialized.
 * Update eases the CanvasGroup alpha toward the target set by fadeTo.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VALVINOR;

////////////////////////////////////////////////////////////////////////////////
// ヘッダ制御クラス
////////////////////////////////////////////////////////////////////////////////
public class HeaderCtrl : TimeCtrl
{
    ////////////////////////////////////////////////////////////////
    // Inspectorにて指定したオブジェクト
    ////////////////////////////////////////////////////////////////

    // 本ボタン
    [SerializeField]
    private Button m_BtnToHome;

    // メニューボタン
    [SerializeField]
    private Button m_BtnToMenu;

    // ゴールド追加ボタン
    [SerializeField]
    private Button m_BtnBuyGG;

    // アクション追加ボタン
    [SerializeField]
    private Button m_BtnBuyAP;

    // コインテキスト
    [SerializeField]
    private Text m_TxtCoin;

    // 金貨テキスト
    [SerializeField]
    private Text m_TxtGold;

    // ＡＰテキスト
    [SerializeField]
    private Text m_TxtAP;

    // APボタン画像
    [SerializeField]
    private Image m_ImgButtonAPs;

    // ＡＰ画像(6つ分)
    [SerializeField]
    private Image[] m_ImgAPs;

    /// <summary>
    /// Fetched in Awake; fadeTo and Update both read it, so neither works before Awake has run.
    /// </summary>
    private CanvasGroup m_CanvasGroup;

    // 各プレハブ
    // 初期化の成否
    private bool m_WasInitialized; // false

    // 一般ポップアップ
    private GameObject m_ResPopup;

    // ストア詳細
    private GameObject m_StoreDetail;

    // ＡＰ追加
    private GameObject m_ResBuyAPPanel;

    // フェードするまでのα値
    private float m_FadeFrom = 1.0f;

    // フェードしたα値
    private float m_FadeTo = 1.0f;

    // フェードレート
    private float m_FadeRate = 1.0f;

    // ストアポップアップ
    private CommonDGPopupCtrl m_StorePopup;

    // ストアポップアップ制御クラス
    private StorePopupCtrl m_StorePopupCtrl;


    /// <summary>
    /// Looked up through the SceneCtrl singleton's shared UI on every access rather than cached.
    /// </summary>
    private PopupCtrl m_popupCtrl
    {
        get
        {
            return SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
        }
    }

    /// <summary>
    /// Handle of the AP countdown; updateAP stops it before starting another, so repeated refreshes
    /// don't leave two timers running.
    /// </summary>
    private Coroutine m_CountTimeCoroutine;

    /// <summary>
    /// Set by setHome; when non-null, the menu button sends its avatar tap data before changing
    /// scene.
    /// </summary>
    private Sc06Home m_sc06Home;

    /// <summary>
    /// Set by setCollectionDetail; both navigation buttons send its avatar tap data when it is
    /// non-null.
    /// </summary>
    private Sc21CollectionDetail m_sc21CollectionDetail;

    /// <summary>
    /// Holds whichever of setHome or setCollectionDetail ran last; both navigation buttons stop its
    /// sound effect.
    /// </summary>
    private AvatarVoiceCtrl m_avatarVoiceCtrl;

    //-----------------------------------------------
    // Events.
    //-----------------------------------------------

    public void fadeTo(float iAlpha, bool iIsinteractable, float iFadeRate = 0.1f)
    {
        // Only records the start alpha, target and per-frame step; Update does the fading. With
        // fadeTo(0, false), the target clamps to 0.001 and the step is 0.1, so from alpha 1 the
        // fade takes about ten frames.
        this.m_FadeFrom = m_CanvasGroup.alpha;
        this.m_FadeTo = Mathf.Clamp(iAlpha, 0.001f, 1f);
        this.m_FadeRate = iFadeRate;
        // Interactability changes at once, not when the fade ends.
        m_CanvasGroup.interactable = iIsinteractable;
    }

    //--------------------------------------------------------------------
    // @brief  フッタ表示設定
    // @param  ibool ：true：表示、false：非表示
    //--------------------------------------------------------------------
    [System.Obsolete("Use SceneCtrl.GetInstance()._sharedUI._footerCtrl.gameObject.SetActive")]
    public void setFooter(bool ibool)
    {
        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._footerCtrl.gameObject.SetActive(ibool);
    }

    //--------------------------------------------------------------------
    // @brief  コインテキスト設定
    //--------------------------------------------------------------------
    [System.Obsolete("Use refresh()")]
    public void setCoinTxt()
    {
        refresh();
    }

    //--------------------------------------------------------------------
    // @brief  金貨テキスト設定
    //--------------------------------------------------------------------
    [System.Obsolete("Use refresh()")]
    public void setGoldTxt()
    {
        refresh();
    }

    /// <summary>
    /// refresh passes money plus money_free, so the text shows the combined total.
    /// </summary>
    private void updateGold(int iGold)
    {
        this.m_TxtGold.text = string.Format("{0}", iGold);
    }

    private void updateCoin(int iCoin)
    {
        this.m_TxtCoin.text = string.Format("{0}",iCoin);
    }

    private void updateAP(int iUserId, int iAP, string iSeverTime)
    {
        int timer = 0;
        bool recoveryFlag = false;
        // One icon per AP point, up to the array length; for example, iAP = 3 enables icons 0–2
        // and hides the rest.
        for (int i = 0; i < m_ImgAPs.Length; i++)
        {
            bool active = (i < iAP);
            m_ImgAPs[i].enabled = active;
        }

        //これがないとタイマーが別々で走るので
        if (m_CountTimeCoroutine != null)
        {
            StopCoroutine(m_CountTimeCoroutine);
        }

        // 最大数以上はカウントしない
        if (iAP >= 5)
        {
            m_TxtAP.text = "+ " + (iAP - 5);
            m_ImgButtonAPs.color = Color.gray;
            m_BtnBuyAP.interactable = false;
        }
        else
        {
            // timer and recoveryFlag are passed by ref so the base-class method can set them from
            // the AP and server time.
            returnMinutes(
                iAP,
                iSeverTime,
                ref timer,
                ref recoveryFlag
            );

            m_ImgButtonAPs.color = Color.white;
            m_BtnBuyAP.interactable = true;

            //接続時のタイマーが始まらないように
            if (this.gameObject.activeSelf && !recoveryFlag)
            {
                m_CountTimeCoroutine = StartCoroutine(
                    timeCount(
                        timer,
                        m_TxtAP,
                        iAP,
                        recoveryAp)
              );
            }
        }
    }
    /// <summary>
    /// The recovery request runs on the SceneCtrl singleton, so its coroutine isn't tied to this
    /// header's lifetime.
    /// </summary>
    public void recoveryAp(int iAP) { SingletonMonoBehaviour<SceneCtrl>.GetInstance().StartCoroutine(new UserDataCtrl().recoveryAPAsync(new UserDataCtrl().getUser().user_id, "Japanese", 1, false)); }

    /// <summary>
    /// Does nothing when no user is cached. Gold and coins update immediately; AP updates later
    /// through updateAP, once the server-time request, run on the SceneCtrl singleton, completes.
    /// </summary>
    public void refresh()
    {
        var user = new UserDataCtrl().getUser();
        if (user != null)
        {
            updateGold(user.money + user.money_free);
            updateCoin(user.coin);
            SingletonMonoBehaviour<SceneCtrl>.GetInstance().StartCoroutine(
                new UserDataCtrl().getServerTimeAsync(
                    user.user_id,
                    user.ap,
                    "Japanese",
                    updateAP)
            );
        }
    }
    //--------------------------------------------------------------------
    // @brief  ホームボタン有効・無効設定
    // @param  iFlag：true：有効、false：無効
    //--------------------------------------------------------------------
    public void interactableHomeButtom(bool iFlag)
    {
        m_BtnToHome.interactable = iFlag;
    }

    //--------------------------------------------------------------------
    // @brief  メニューボタン有効・無効設定
    // @param  iFlag：true：有効、false：無効
    //--------------------------------------------------------------------
    public void interactableMenuButtom(bool iFlag)
    {
        m_BtnToMenu.interactable = iFlag;
    }

    //--------------------------------------------------------------------
    // @brief  なにかあれば通知してくれるスクリプトに登録する関数
    //--------------------------------------------------------------------
    // 再生成時に
    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so each enabled period holds one
        // subscription per event and refresh isn't called twice per event.
        UserDataCtrl.onReplaceUser      += refresh;
        ApAutoRefreshCtrl.onRecovery    += refresh;

        this.refresh();
    }

    // 無効化されたときに
    void OnDisable()
    {
        UserDataCtrl.onReplaceUser      -= refresh;
        ApAutoRefreshCtrl.onRecovery    -= refresh;
    }

    //--------------------------------------------------------------------
    // @brief  Monobehaiviourの定義する初期化処理
    //--------------------------------------------------------------------
    void Awake()
    {
        this.m_CanvasGroup = this.GetComponent<CanvasGroup>();
    }

    //--------------------------------------------------------------------
    // @brief  Monobehaiviourの定義する最初の更新時処理
    //--------------------------------------------------------------------
    void Start()
    {
        refresh();

        m_BtnToHome.onClick.AddListener(() => {
            // Taps made while more than one finger is down are ignored.
            if (Input.touchCount <= 1)
            {
                if (m_sc21CollectionDetail != null)
                {
                    SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(m_sc21CollectionDetail.setAvatarTapData());
                }

                if (m_avatarVoiceCtrl != null)
                {
                    m_avatarVoiceCtrl.stopSE();
                }

                m_popupCtrl.deleteList();
                // The target scene index is looked up by scene name at click time.
                SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc04Loading")._index);
            }
        });

        m_BtnToMenu.onClick.AddListener(() => {
            if (Input.touchCount <= 1)
            {
                if (m_sc06Home != null)
                {
                    SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(m_sc06Home.setAvatarTapData());
                }

                if (m_sc21CollectionDetail != null)
                {
                    SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(m_sc21CollectionDetail.setAvatarTapData());
                }

                if (m_avatarVoiceCtrl != null)
                {
                    m_avatarVoiceCtrl.stopSE();
                }

                m_popupCtrl.deleteList();
                // Unlike the home path, the menu path re-enables the home button before changing
                // scene.
                interactableHomeButtom(true);
                SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc70Menu")._index);
            }
        });

        m_BtnBuyGG.onClick.AddListener(() => {
            // The analytics log is sent on every tap, even when the guard below then ignores it.
            AppCtrl.sendAnalyticsLog("HEADER", "BUY_GG", string.Empty);
            if (m_WasInitialized && (Input.touchCount <= 1))
            {
                OnStorePopup();
            }
        });

        m_BtnBuyAP.onClick.AddListener(() => {
            AppCtrl.sendAnalyticsLog("HEADER", "BUY_AP", string.Empty);
            // The BuyAP panel needs m_ResPopup and m_ResBuyAPPanel, which exist only once
            // m_WasInitialized is true; OnStorePopup is handed over as the panel's callback.
            if (m_WasInitialized && (Input.touchCount <= 1))
            {
                // ポップアップのインスタンスを作ってその後にストアを開く
                BuyAPPanelCtrl.createInstance(m_ResPopup, m_ResBuyAPPanel, OnStorePopup).open();
            }
        });

        // 初期化
        SingletonMonoBehaviour<SceneCtrl>.GetInstance().StartCoroutine(initializeAsync());

        // Requires an ApAutoRefreshCtrl on the same GameObject. Prefab loading, started just
        // above, runs on the SceneCtrl singleton.
        base.gameObject.GetComponent<ApAutoRefreshCtrl>().m_firstFlag = false;
    }

    //--------------------------------------------------------------------
    // @brief  初期化を行う関数
    //--------------------------------------------------------------------
    private IEnumerator initializeAsync()
    {
        // 初期化していない
        m_WasInitialized = false;

        // リソース読み込み
        yield return loadResourcesAsync();
        // Becomes true only after loadResourcesAsync has assigned all three prefab fields.
        m_WasInitialized = true;
    }

    //--------------------------------------------------------------------
    // @brief  リソースの読み込み
    //--------------------------------------------------------------------
    private IEnumerator loadResourcesAsync()
    {
        // All three prefabs are requested as one batch and awaited together; each is read back by
        // the key it was added with.
        MultiResourceRequest requests = new MultiResourceRequest();
        // 可変なリソースの読み込み
        requests.Add<GameObject>("m_ResPopup", ResourcePath.popup._commonDG);
        requests.Add<GameObject>("m_StoreDetail", ResourcePath.shop._storeDetail);
        requests.Add<GameObject>("m_ResBuyAPPanel", ResourcePath.selectStage._buyAPPanel);
        yield return requests.waitLoadAsync();

        // If an asset isn't a GameObject, "as GameObject" yields null instead of throwing.
        m_ResPopup      = requests["m_ResPopup"].asset as GameObject;
        m_StoreDetail   = requests["m_StoreDetail"].asset as GameObject;
        m_ResBuyAPPanel = requests["m_ResBuyAPPanel"].asset as GameObject;

    }

    //--------------------------------------------------------------------
    // @brief  Monobehaiviourの定義する更新処理
    //--------------------------------------------------------------------
    void Update()
    {
        // The direction comes from m_FadeFrom, fixed when fadeTo was called, not from the current
        // alpha. Each frame moves alpha by m_FadeRate and clamps at the target, where it then
        // stays; for example, 0.2 to 1 at 0.1 takes 8 frames. With the defaults (both 1), the else
        // branch subtracts and clamps straight back to 1.
        if (m_FadeFrom < m_FadeTo)
        {
            m_CanvasGroup.alpha += m_FadeRate;
            if (m_CanvasGroup.alpha > m_FadeTo)
            {
                m_CanvasGroup.alpha = m_FadeTo;
            }
        }
        else
        {
            m_CanvasGroup.alpha -= m_FadeRate;
            if (m_CanvasGroup.alpha < m_FadeTo)
            {
                m_CanvasGroup.alpha = m_FadeTo;
            }
        }
    }

    //--------------------------------------------------------------------
    // @brief  ストアポップアップの生成
    //--------------------------------------------------------------------
    private void OnStorePopup()
    {
        // Any existing popup is destroyed first, so this header keeps one store popup.
        // m_StorePopupCtrl comes from the object getPrefab returns after setPrefab(m_StoreDetail).
        string title = "ぐでたまゴールド購入";

        // もしすでにストアのポップアップが生成されていたらそれは削除しておく
        if (m_StorePopup != null)
        {
            Destroy(m_StorePopup.gameObject);
        }

        // Prefabの生成
        m_StorePopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_StorePopup.name = "StoreDetail";
        m_StorePopup.setPrefab(m_StoreDetail);

        var prefab = m_StorePopup.getPrefab();
        m_StorePopupCtrl = prefab.GetComponent<StorePopupCtrl>();

        m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl.setParent(m_StorePopup.transform);
        m_StorePopup.setTitle(title);
        m_StorePopup.setPanel(new Vector2(-160, 1400));
        m_StorePopup.setMessage(new Vector2(0f, 30f), new Vector2(-80.0f, -320f));
        m_StorePopup.setMessageTxt(false);

        // Closeボタンの表示ON
        m_StorePopup.setCansel(true);
        m_StorePopup.setOnCanselEvent(() =>
        {
            m_StorePopup.close();
        });

        // ボタンの種類をダブルボタンに
        m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);

        // OKボタンの設定
        m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記", true);
        m_StorePopup.setOnAcceptEvent(() =>
        {
            // The accept and reject handlers differ only in passing 0 or 1 as both the URL index
            // and the type; both end in finishWebViewAPI.
            SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive(true);

            StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(
                new UserDataCtrl().getUser().user_id, //User_id
                WebViewDataCtrl.Instance.getUrl(0), //URL
                0, //Type
                false, //情報をレスポンスの情報をそのまま使うかどうか
                finishWebViewAPI)
            );

        });

        // Rejectボタンの設定
        m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>()._seName = ResourcePath.audio._se._buttonOK;
        m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);
        m_StorePopup.setOnRejectEvent(() =>
        {
            SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive(true);

            StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(
                new UserDataCtrl().getUser().user_id, //User_id
                WebViewDataCtrl.Instance.getUrl(1), //URL
                1, //Type
                false, //情報をレスポンスの情報をそのまま使うかどうか
                finishWebViewAPI)
            );
        });

        // 閉じられたときのイベント
        m_StorePopup.setOnClosedEvent(() =>
        {
            // After Destroy, Unity's == null treats m_StorePopup as null, so the next OnStorePopup
            // skips its own Destroy.
            Destroy(m_StorePopup.gameObject);
        });

        // 開く
        m_StorePopup.open();
        // Disabling the StorePopupCtrl component after opening stops its Update and other
        // per-frame callbacks while the popup stays shown.
        m_StorePopupCtrl.open();
        m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;           
    }

    private void finishWebViewAPI(string iUrl,int iWebType, bool iViewFlag)
    {
        // openStorePopup is passed as the web-view popup's callback, which rebuilds the store
        // popup from scratch.
        m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, openStorePopup);
    }

    //--------------------------------------------------------------------
    // @brief  ストアポップアップ
    //--------------------------------------------------------------------
    public void openStorePopup()
    {
        // OnStorePopup destroys any current popup and builds a fresh one before open is called.
        OnStorePopup();
        m_StorePopup.open();
    }

    public void setHome(Sc06Home sc06, AvatarVoiceCtrl avatarVoice)
    {
        m_sc06Home = sc06;
        m_avatarVoiceCtrl = avatarVoice;
    }

    public void setCollectionDetail(Sc21CollectionDetail sc21, AvatarVoiceCtrl avatarVoice)
    {
        m_sc21CollectionDetail = sc21;
        m_avatarVoiceCtrl = avatarVoice;
    }
}
