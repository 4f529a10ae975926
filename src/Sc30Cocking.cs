//******************************************************************************
//*
//* 料理選択シーン
//* 
//* Sc30Cocking.cs
//* 
//*******************************************************************************
#define ENV_PRODUCTION
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//*******************************************************************************
//* クラス名　：　Sc30Cocking
//* クラス概要：　料理選択画面クラス
//*******************************************************************************

public class Sc30Cocking : SceneBase
{
    /// <summary>
    /// The int value of each member is used by setGameObject as an index into m_searchObject
    /// (RecipeArea 0, Recipe 1, RecipeNum 2). The names "Recipe" and "RecipeNum" are matched as
    /// strings in setREDataList and setREMLDataList. Reordering or renaming a member therefore
    /// changes which panel is shown and which list is stored.
    /// </summary>
    public enum SearchType
    {
        RecipeArea,
        Recipe,
        RecipeNum
    };

    /// <summary>
    /// setCockingType stores the member name through ToString into RecipeData.Instance.cockingType,
    /// and setChefButton receives the names of CR and CSR. The spelling of these members is
    /// therefore data that leaves this class.
    /// </summary>
    public enum CockingType
    {
        N,
        CR,
        CSR,
        TR,
        TSR
    };

    /// <summary>
    /// setCockingType stores the integer value as text ("0" for None, "1" for Gold, "2" for Moive),
    /// so the order of the members is part of the stored value.
    /// </summary>
    public enum LackType
    {
        None,
        Gold,
        Moive
    };

    public SearchType _searchType;
    public CockingType _cockingType;
    /// <summary>
    /// Set by setLackType when createREISDetailPopup picks the "gudeG" or "Move" panel. The REIS
    /// button handlers read it when a button is pressed, not when the popup is built, so they use
    /// whatever value was set last. An "AreaView" panel leaves it unchanged.
    /// </summary>
    public LackType _lackType;

    [Header("HeaderCtrl")]
    public bool checkFooter;

    /// <summary>
    /// Common dialog shell prefab loaded in onInitialize. Every create*Popup method and
    /// OnStorePopup instantiate it and then insert one of the content prefabs below, so it must be
    /// loaded before any of them runs.
    /// </summary>
    private GameObject m_ResPopup;        // リソースデータ

    /// <summary>
    /// Content prefabs loaded in onInitialize. m_ResREISButton and m_ResREISTxt are never
    /// instantiated here; setRecipeISList passes them to REISDetailCtrl.setRecipeArea to build the
    /// area list.
    /// </summary>
    private GameObject m_ResREDetail;
    private GameObject m_ResREISDetail;
    private GameObject m_ResREISButton;
    private GameObject m_ResREISTxt;
    private GameObject m_StoreDetail;
    private GameObject m_MovieDetail;

    /// <summary>
    /// Each shell field holds one live popup. Its create method destroys the previous shell before
    /// instantiating a new one and re-fetches the matching controller from the inserted prefab.
    /// </summary>
    private CommonDGPopupCtrl m_REDetailPopup;
    private REDetailCtrl m_REDetailCtrl;
    private CommonDGPopupCtrl m_REISDetailPopup;
    private REISDetailCtrl m_REISDetailCtrl;

    private CommonDGPopupCtrl m_StorePopup;
    private StorePopupCtrl m_StorePopupCtrl;
    private ShopItemDataCtrl m_ShopItemDataCtrl;

    /// <summary>
    /// The interstitial shell has no buttons. It closes only when setMovieInterstitial's
    /// three-second wait ends.
    /// </summary>
    private CommonDGPopupCtrl m_MovieInterstitialPopup;
    private CommonDGPopupCtrl m_MovieDetailPopup;
    private MovieDetailCtrl m_MovieDetailCtrl;

    [Header("DataEdit")]
    public GameObject _dataEdit;

    [Header("UserID")]
    private UserDataCtrl m_userDataCtrl;          // ユーザデータCtrl
    private int m_userID;                  // 表示ユーザID

    /// <summary>
    /// m_UserCoin is compared against m_ChefCoin and m_TopChefCoin to decide which cooking buttons
    /// get handlers. m_UserGold is the sum of paid and free money and is compared against the gold
    /// cost in createREISDetailPopup.
    /// </summary>
    [Header("Coin")]
    private int m_UserCoin;
    private int m_UserGold;

    /// <summary>
    /// Ticket list taken from recipeDataCtrl.getTicketList in setItemList and handed out unchanged
    /// by getTicket.
    /// </summary>
    [Header("Ticket")]
    [SerializeField] private List<TUserItemVEntity> m_IMDataList;

    /// <summary>
    /// Filled by the setCoin callback during loadRecipeAsyc. m_ChefCoin and m_TopChefCoin are
    /// thresholds and button labels; m_Gold is the gold cost per missing ingredient, multiplied in
    /// createREDetailDGPopup.
    /// </summary>
    [Header("ChefCoin/Gold")]
    private int m_ChefCoin;
    private int m_TopChefCoin;
    private int m_Gold;

    [Header("UserRecipeCtrl")]
    private GameObject _gameObject;              // リソースデータ
    /// <summary>
    /// Added as a component on _dataEdit by loadRecipeDataAsync. All three tab handlers and the
    /// recipe search in onInitialize go through it, so it must exist before onClickBtnToArea(true)
    /// runs.
    /// </summary>
    private UserRecipeCtrl recipeCtrl;        // 利用レシピ情報Ctrl
    private UserRecipeDataCtrl recipeDataCtrl;        // 利用レシピ情報Ctrl

    [Header("Area")]
    public Transform m_REARparent;
    public Toggle m_REARToggle;

    [Header("Type")]
    private List<TUserRecipeVEntity> m_RETYDataList;
    private List<TUserRecipeIngredientsVEntity> m_REISTYDataList;
    private List<GameObject> m_RETYButtonPool;                     // レシピオブジェクトプール・リスト
    public Transform m_RETYparent;
    public Toggle m_RETYToggle;

    [Header("Num")]
    private List<TUserRecipeVEntity> m_RENMDataList;       // レシピ番号順エリアデータリスト
    private List<TUserRecipeIngredientsVEntity> m_REISNMDataList;
    private List<GameObject> m_RENMButtonPool;                     // レシピオブジェクトプール・リスト
    public Transform m_RENMparent;
    public Toggle m_RENMToggle;

    /// <summary>
    /// Filled by setRecipeISList for the recipe code of the current "AreaView" popup; cleared and
    /// replaced on each request.
    /// </summary>
    [Header("IngredientsArea")]
    private List<MIngredientsAreaVEntity> m_REISDataList;    // レシピ土地エリア

    [Header("Scrollerbar")]
    [SerializeField] private Transform m_scrollerbar;

    [Header("Recipe_Complete")]
    [SerializeField] private Text m_RETxt;

    [Header("RecipeNotting")]
    [SerializeField] private GameObject m_recipeNotting;

    [Header("Interstitial")]
    private AdsIncentiveDataCtrl m_adsIncentiveDataCtrl;      // 動画広告報酬データDao

    /// <summary>
    /// Indexed by the int value of SearchType, so it needs at least as many entries as the enum has
    /// members.
    /// </summary>
    public GameObject[] m_searchObject = new GameObject[3];

    /// <summary>
    /// Both properties look up the shared UI on every access instead of caching it, so they follow
    /// whatever SceneCtrl holds at that moment.
    /// </summary>
    private PopupCtrl m_popupCtrl { get { return SceneCtrl.GetInstance()._sharedUI._popupCtrl; } }
    private FooterCtrl m_footerCtrl { get { return SceneCtrl.GetInstance()._sharedUI._footerCtrl; } }

    //---------------------------------------------------------------------------
    // フレーム開始処理
    //
    protected override void Awake()
    {
        base.Awake();
    }

    //---------------------------------------------------------------------------
    // 初期化処理
    //
    protected override void Start()
    {
        base.Start();
    }

    //---------------------------------------------------------------------------
    // 初期化処理
    //
    protected override IEnumerator onInitialize()
    {
        //-------------------------------------------------
        // 利用レシピのデータCtrl生成
        recipeDataCtrl = UserRecipeDataCtrl.Instance;
        // The setCoin callback fills the coin and gold thresholds during this load. Everything
        // after this line, including every popup comparison, relies on those values.
        yield return recipeDataCtrl.loadRecipeAsyc(setCoin);

        m_adsIncentiveDataCtrl = AdsIncentiveDataCtrl.Instance;

        //-------------------------------------------------
        // ユーザのデータCtrl生成
        m_userDataCtrl = new UserDataCtrl();

        // コイン数をセット
        m_UserCoin = m_userDataCtrl.getUser().coin;
        // getUser is called a second time here; coin came from the first call and id and money
        // come from this one.
        TUserVEntity userData = m_userDataCtrl.getUser();
        m_userID = userData.user_id;
        // Both paid and free money count toward gold. For example, 100 + 20 gives 120, the value
        // createREISDetailPopup compares against the gold cost.
        m_UserGold = userData.money + userData.money_free;

        //-------------------------------------------------
        List<TUserRecipeVEntity> recipeData = recipeDataCtrl.getRecipeList();
        // An empty recipe list only turns on the "no recipe" view; initialization continues and
        // the tabs are still built.
        if (recipeData.Count == 0)
        {
            setNottingRecipe(true);
        }

        // データ初期化処理
        initDataList();
        // 食材データ更新処理
        yield return StartCoroutine(setItemList());

        //-------------------------------------------------
        // プレハブの参照を取得
        ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        // Each load is awaited before the next starts. The `as` cast leaves a field null, rather
        // than throwing here, when the asset is missing or is not a GameObject.
        yield return request;
        m_ResPopup = request.asset as GameObject;

        request = Resources.LoadAsync<GameObject>(ResourcePath.cocking._redetail);
        yield return request;
        m_ResREDetail = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.cocking._reisdetail);
        yield return request;
        m_ResREISDetail = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.cocking._reisbtn);
        yield return request;
        m_ResREISButton = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.cocking._reistxt);
        yield return request;
        m_ResREISTxt = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.shop._storeDetail);
        yield return request;
        m_StoreDetail = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.home._movieDetail);
        yield return request;
        m_MovieDetail = request.asset as GameObject;

        //-------------------------------------------------
        // 表示非表示情報登録
        m_REARToggle.onValueChanged.AddListener(onClickBtnToArea);
        // Listeners are added only after every prefab has loaded, so a tab switch cannot build
        // content before its resources exist.
        m_RETYToggle.onValueChanged.AddListener(onClickBtnToType);
        m_RENMToggle.onValueChanged.AddListener(onClickBtnToRecipeNum);

        // Called directly so the area panel is shown and its data loaded at start, without relying
        // on the toggle raising an event.
        onClickBtnToArea(true);

        // A recipe name left in RecipeData triggers a search, which is awaited before the shared
        // UI is enabled.
        if (RecipeData.Instance.recipeName != null)
        {
            yield return StartCoroutine(recipeCtrl.searchRecipeData());
        }

        // The interstitial is offered only when tutorial_type is "1", recipeflg is set and an
        // interstitial is ready. Random.value lies in [0,1], so it opens about one time in ten.
        // recipeflg is cleared whether or not the roll succeeds, so each setting of the flag gives
        // one chance.
        if (m_userDataCtrl.getUser().tutorial_type.Equals("1") && RecipeData.Instance.recipeflg && m_footerCtrl.isPreparedMovieInterstitial())
        {
            if (UnityEngine.Random.value <= 0.1f)
            {
                onClickBtnToMovieDetailPopup();
            }
            RecipeData.Instance.recipeflg = false;
        }

        // Shared UI input is enabled only after every load and listener above has completed.
        SceneCtrl.GetInstance()._sharedUI.setEnable(true);

        yield break;
    }

    //---------------------------------------------------------------------------
    // 終了処理
    //
    protected override IEnumerator onTerminate()
    {
        return base.onTerminate();
    }

    /// <summary>
    /// 破棄
    /// </summary>
    private void ClearPopup()
    {
        // Called right after changeScene in both scene-change handlers to drop the popups this
        // scene registered with the shared popup controller.
        m_popupCtrl.deleteList();
    }

    #region 共通
    //* < --- 共通の処理 --- >

    /// <summary>
    /// データのリストを初期化
    /// </summary>
    private void initDataList()
    {
        // Only these four lists are reset; the ingredient lists m_REISTYDataList and
        // m_REISNMDataList keep their values.
        m_RETYDataList = null;
        m_RENMDataList = null;
        m_REISDataList = null;

        m_IMDataList = null;
    }

    public void setLackType(LackType iLackType)
    {
        _lackType = iLackType;
    }

    public void setCockingType(CockingType iCockingType, LackType iLackType, string iRecipeCD)
    {
        _cockingType = iCockingType;
        RecipeData.Instance.cockingType = _cockingType.ToString();
        RecipeData.Instance.lackType = string.Format("{0}", (int)iLackType);
        RecipeData.Instance.recipeCD = iRecipeCD;
    }

    /// <summary>
    /// 表示切替
    /// </summary>
    private void setGameObject(SearchType _search, bool ibool)
    {
        // Enum.GetValues returns the members in ascending numeric order, matching the indexes of
        // m_searchObject.
        Array values = Enum.GetValues(typeof(SearchType));

        //一度全て非表示にする
        for (int j = 0; j < values.Length; j++)
        {
            // Every panel is hidden first so that at most one panel stays visible. Passing ibool
            // false leaves all of them hidden.
            m_searchObject[j].SetActive(false);
        }

        // Only the panel whose enum value equals _search gets ibool.
        foreach (SearchType _type in values)
        {
            if (_search == _type)
            {
                m_searchObject[(int)_type].SetActive(ibool);
            }
        }
    }

    private void setCoin(string iChef, string iTopChef, string iGold)
    {
        // The three strings must be decimal integers; int.Parse throws on anything else, including
        // null or empty text.
        m_ChefCoin = int.Parse(iChef);
        m_TopChefCoin = int.Parse(iTopChef);
        m_Gold = int.Parse(iGold);
    }

    /// <summary>
    /// 食材データ更新処理
    /// </summary>
    public IEnumerator setItemList()
    {
        // The previous list object is cleared before the field takes the new list from
        // recipeDataCtrl.
        if (m_IMDataList != null) m_IMDataList.Clear();
        m_IMDataList = recipeDataCtrl.getTicketList();

        // Unity treats a yielded object that is not a yield instruction as a one-frame wait, so
        // this only delays a frame before the recipe controller is loaded.
        yield return m_IMDataList;
        yield return StartCoroutine(loadRecipeDataAsync());
    }

    private IEnumerator loadRecipeDataAsync()
    {
        // Creates the recipe controller only when it does not yet exist. _dataEdit is re-parented
        // under this object with worldPositionStays false, so it keeps its local layout, and then
        // the controller's resources are awaited.
        if (_dataEdit == null || recipeCtrl == null)
        {
            _dataEdit.transform.SetParent(transform, false);
            recipeCtrl = _dataEdit.AddComponent<UserRecipeCtrl>();
            yield return recipeCtrl.loadResource();
        }

        yield return null;
    }

    #endregion 共通

    #region レシピ
    /// <summary>
    /// レシピデータリストを更新
    /// </summary>
    public void setREDataList(string iSearchType, List<TUserRecipeVEntity> iDataList)
    {
        // Only the two string keys are stored; any other value, including "RecipeArea", is ignored
        // without error.
        switch (iSearchType)
        {
            case "Recipe":
                m_RETYDataList = iDataList;
                break;
            case "RecipeNum":
                m_RENMDataList = iDataList;
                break;
        }
    }

    #endregion レシピ

    #region レシピの食材
    /// <summary>
    /// 食材データリストを更新
    /// </summary>
    public void setREMLDataList(string iSearchType, List<TUserRecipeIngredientsVEntity> iDataList)
    {
        switch (iSearchType)
        {
            case "Recipe":
                m_REISTYDataList = iDataList;
                break;
            case "RecipeNum":
                m_REISNMDataList = iDataList;
                break;
        }
    }

    /// <summary>
    /// レシピなし表示を切替
    /// </summary>
    public void setNottingRecipe(bool ibool)
    {
        m_recipeNotting.SetActive(ibool);
    }

    /// <summary>
    /// レシピエリアデータ取得処理
    /// </summary>
    public IEnumerator setRecipeISList(REISDetailCtrl iREISDetailCtrl, string iRecipeCD)
    {
        // The old area list is emptied before the new request for iRecipeCD starts.
        if (m_REISDataList != null) m_REISDataList.Clear();

        // The data call is an iterator. Yielding it lets Unity run it as a nested coroutine, after
        // which Current holds the last value it yielded, which is expected to be the area list.
        IEnumerator recipeListIterator = recipeCtrl.m_userRecipeDataCtrl.getIngredientsAreaList(iRecipeCD);
        yield return recipeListIterator;
        // The `as` cast gives null when the last yielded value is not that list type, and the null
        // check below then skips the area UI.
        m_REISDataList = recipeListIterator.Current as List<MIngredientsAreaVEntity>;

        yield return m_REISDataList;
        if (m_REISDataList != null)
        {
            // The area buttons and texts are built only when a list came back; otherwise the
            // AreaView popup stays without area entries.
            StartCoroutine(iREISDetailCtrl.setRecipeArea(m_REISDataList, m_ResREISButton, m_ResREISTxt));
        }
    }

    #endregion レシピの食材

    /// <summary>
    /// ムービーのき広告の登録
    /// </summary>
    private IEnumerator setMovieReward(CockingType iCockingType, LackType iLackType, string iRecipeCD)
    {
        // The cooking choice is recorded and the scene changes only when the reward ad reports
        // success. On failure nothing happens and the popup stays open.
        yield return m_footerCtrl.playMovieRewardAsync(null, (arg) =>
        {
            if (arg)
            {
                setCockingType(iCockingType, iLackType, iRecipeCD);
                onClickBtnToCockingResult();
            }
        });

        yield break;
    }

    /// <summary>
    /// ムービーのき広告の登録
    /// </summary>
    private IEnumerator setMovieInterstitial()
    {
        // The three-second wait matches the countdown in the popup text. The popup is then closed
        // and the interstitial plays.
        yield return new WaitForSeconds(3.0f);

        m_MovieInterstitialPopup.close();

        yield return m_footerCtrl.playMovieInterstitialAsync((arg) =>
        {
            if (arg)
            {
                // Only a finished interstitial fetches the "CookingFinish" incentive, started on
                // AppCtrl's instance so it keeps running if this scene object is destroyed. The
                // result is shown through createMovieDetailPopup.
                StartCoroutine(getAdsIncentiveData());
            }
        });

        yield break;
    }

    /// <summary>
    /// DBから読み込む
    /// </summary>
    private IEnumerator getAdsIncentiveData()
    {
        // データベースから動画外部報酬情報取得
        yield return AppCtrl.GetInstance().StartCoroutine(
            m_adsIncentiveDataCtrl.setAdsIncentive("CookingFinish", createMovieDetailPopup));
    }

    /// <summary>
    /// 動画広告ポップアップ
    /// </summary>
    public void createMovieInterstitialPopup()
    {
        // Any earlier interstitial popup is destroyed so repeated calls do not stack dialogs.
        if (m_MovieInterstitialPopup != null)
        {
            Destroy(m_MovieInterstitialPopup.gameObject);
        }
        m_MovieInterstitialPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_MovieInterstitialPopup.name = "MovieInterstitialPopup";

        // The shell is placed under the shared popup parent before it is sized and filled.
        m_popupCtrl.setParent(m_MovieInterstitialPopup.transform);

        m_MovieInterstitialPopup.setPanel(new Vector2(-160f, 650f));
        m_MovieInterstitialPopup.setMessage(new Vector2(0f, -25f), new Vector2(-80f, -70f));
        m_MovieInterstitialPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        // No buttons are created; setMovieInterstitial, started at the end of this method, is what
        // closes the popup.
        m_MovieInterstitialPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
        m_MovieInterstitialPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_MovieInterstitialPopup.setMessageArea(false);

        //ポップアップを開く
        m_MovieInterstitialPopup.setTitle("動画広告");
        // The text promises a ticket and a three-second countdown, both handled by
        // setMovieInterstitial and getAdsIncentiveData.
        m_MovieInterstitialPopup.setMessage("動画を最後まで視聴すると、\n「新米チケット」を一つプレゼント！\n\n３秒後に動画を再生します。");
        m_MovieInterstitialPopup.open();

        // Starts the countdown as soon as the popup opens. onClickBtnToMovieDetailPopup also calls
        // open after this method returns.
        StartCoroutine(setMovieInterstitial());
    }

    /// <summary>
    /// 動画報酬ポップアップ
    /// </summary>
    private void createMovieDetailPopup(MAdsIncentiveVEntity iAdsIncentive)
    {
        if (m_MovieDetailPopup != null)
        {
            Destroy(m_MovieDetailPopup.gameObject);
        }
        // Builds the reward popup with the movie detail prefab inside and keeps its controller to
        // show the incentive.
        m_MovieDetailPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_MovieDetailPopup.name = "MovieDetailPopup";
        m_MovieDetailPopup.setPrefab(m_MovieDetail);
        GameObject preObject = m_MovieDetailPopup.getPrefab();
        m_MovieDetailCtrl = preObject.GetComponent<MovieDetailCtrl>();

        m_popupCtrl.setParent(m_MovieDetailPopup.transform);

        m_MovieDetailPopup.setPanel(new Vector2(-160f, 850f));
        m_MovieDetailPopup.setMessage(new Vector2(0f, 47.5f), new Vector2(-20f, -215f));
        m_MovieDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_MovieDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_MovieDetailPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_MovieDetailPopup.setCansel(true);
        m_MovieDetailPopup.setMessageArea(false);
        m_MovieDetailPopup.setMessageTxt(false);

        // The popup is opened before the title and reward contents are set, so these are filled
        // into an already open dialog.
        m_MovieDetailPopup.open();

        //ポップアップを開く
        m_MovieDetailPopup.setTitle("動画報酬");
        // The incentive type, code, name and count come straight from the database entity
        // delivered by setAdsIncentive.
        m_MovieDetailCtrl.SetMovie(iAdsIncentive.incentive_type
                                 , iAdsIncentive.incentive_cd
                                 , iAdsIncentive.incentive_name
                                 , iAdsIncentive.incentive_num
        );

        // Cancel and OK both just close the popup; the reward itself is not handled in this class.
        m_MovieDetailPopup.setOnCanselEvent(delegate ()
        {
            m_MovieDetailPopup.close();
        });

        m_MovieDetailPopup.setOnOKEvent(delegate ()
        {
            m_MovieDetailPopup.close();
        });

        m_MovieDetailPopup.setOKButtonText("OK", false);
    }

    /// <summary>
    /// レシピ詳細ポップアップを表示
    /// </summary>
    private void createREDetailDGPopup(string iCD, string iName, Sprite iImage, int iNum, int iTicketA, int iTicketS, Image[] iREISImg, int[] iREISCount, int[] iREISUser, bool[] iREISFlg)
    {
        // When no shell exists but a controller from an earlier popup remains, that controller's
        // object is destroyed instead.
        if (m_REDetailPopup != null)
        {
            Destroy(m_REDetailPopup.gameObject);
        }
        else if (m_REDetailCtrl != null)
        {
            Destroy(m_REDetailCtrl.gameObject);
        }

        m_REDetailPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_REDetailPopup.name = "REDetailPopup";
        m_REDetailPopup.setPrefab(m_ResREDetail);
        GameObject preObject = m_REDetailPopup.getPrefab();
        m_REDetailCtrl = preObject.GetComponent<REDetailCtrl>();

        m_popupCtrl.setParent(m_REDetailPopup.transform);

        m_REDetailPopup.setTitle(iName);
        // Default full-height layout; the loop below switches to a shorter layout when an
        // ingredient is missing.
        m_REDetailPopup.setPanel(new Vector2(-160f, 1218f));
        m_REDetailPopup.setMessage(new Vector2(0f, -25f), new Vector2(-80f, -70f));
        m_REDetailCtrl.setRecipe(iImage, iNum);
        m_REDetailCtrl.setRecipeIngredients(iREISImg, iREISCount, iREISUser);
        m_REDetailCtrl.setTicket(iTicketA, iTicketS);
        m_REDetailCtrl.setObjectType(REDetailCtrl.ObjectType.Start);

        // A visible ingredient image whose flag is false counts as missing. Any single such
        // ingredient selects the shorter 1074 panel and the Lack object type. iREISImg and
        // iREISFlg must be the same length or indexing fails.
        for (int i = 0; i < iREISImg.Length; i++)
        {
            if (iREISImg[i].gameObject.activeInHierarchy && !iREISFlg[i])
            {
                m_REDetailPopup.setPanel(new Vector2(-160f, 1074f));
                m_REDetailCtrl.setObjectType(REDetailCtrl.ObjectType.Lack);
            }
        }

        // The gold cost is missing ingredients times the per-ingredient gold. For example, 2
        // missing at 30 gives 60, shown on the gudeG button and passed on as iGoldEgg.
        int iREISLack = m_REDetailCtrl.getREISLack();
        int iLackCount = iREISLack * m_Gold;

        m_REDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_REDetailPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_REDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
        m_REDetailPopup.setCansel(true);
        m_REDetailPopup.setMessageArea(false);
        m_REDetailPopup.setMessageTxt(false);

        m_REDetailCtrl.open();

        // This handler is always registered and records type N with no lack, so it needs no coin
        // check.
        m_REDetailCtrl.setOngudeChefEvent(delegate ()
        {
            setCockingType(CockingType.N, LackType.None, iCD);
            onClickBtnToCockingResult();
        });

        // Handlers are added in tiers. For example, with 50 coins, a chef cost of 30 and a top
        // chef cost of 100, the CR handler is set and only the CSR name goes to setChefButton.
        // Below 30, both names go to setChefButton and neither handler is set.
        if (m_UserCoin >= m_ChefCoin)
        {
            m_REDetailCtrl.setOnChefEvent(delegate ()
            {
                setCockingType(CockingType.CR, LackType.None, iCD);
                onClickBtnToCockingResult();
            });

            if (m_UserCoin >= m_TopChefCoin)
            {
                m_REDetailCtrl.setOnTopChefEvent(delegate ()
                {
                    setCockingType(CockingType.CSR, LackType.None, iCD);
                    onClickBtnToCockingResult();
                });
            }
            else
            {
                m_REDetailCtrl.setChefButton(CockingType.CSR.ToString());
            }
        }
        else
        {
            m_REDetailCtrl.setChefButton(CockingType.CR.ToString());
            m_REDetailCtrl.setChefButton(CockingType.CSR.ToString());
        }

        // Both ticket handlers are registered regardless of iTicketA and iTicketS; those counts
        // only reach the controller through setTicket.
        m_REDetailCtrl.setOnTicketAEvent(delegate ()
        {
            setCockingType(CockingType.TR, LackType.None, iCD);
            onClickBtnToCockingResult();
        });

        m_REDetailCtrl.setOnTicketSEvent(delegate ()
        {
            setCockingType(CockingType.TSR, LackType.None, iCD);
            onClickBtnToCockingResult();
        });

        // The area view needs only the recipe code, so the name is empty and both ticket counts
        // are zero.
        m_REDetailCtrl.setOnAreaRIMTEvent(delegate ()
        {
            onClickBtnToREISDetailPopup("AreaView", iREISLack, iLackCount, string.Empty, iCD, 0, 0);
        });

        // The gold path passes the full recipe data so the REIS popup can show a cooking start
        // panel.
        m_REDetailCtrl.setgudeGEvent(delegate ()
        {
            onClickBtnToREISDetailPopup("gudeG", iREISLack, iLackCount, iName, iCD, iTicketA, iTicketS);
        });

        m_REDetailPopup.setOnCanselEvent(delegate ()
        {
            m_REDetailPopup.close();
        });

        // Labels show the configured costs even when the user cannot afford them.
        m_REDetailCtrl.setChefButtonText(String.Format("{0}", m_ChefCoin));
        m_REDetailCtrl.setTopChefButtonText(String.Format("{0}", m_TopChefCoin));
        m_REDetailCtrl.setgudeGButtonText(String.Format("{0}", iLackCount));

    }

    /// <summary>
    /// レシピ材料ポップアップを表示
    /// </summary>
    private void createREISDetailPopup(string iPanelType, int iREMTLack, int iGoldEgg, string iRecipeName, string iRecipeCD, int iTicketA, int iTicketS)
    {
        if (m_REISDetailPopup != null)
        {
            Destroy(m_REISDetailPopup.gameObject);
        }

        m_REISDetailPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_REISDetailPopup.name = "REISDetailPopup";
        m_REISDetailPopup.setPrefab(m_ResREISDetail);
        GameObject preObject = m_REISDetailPopup.getPrefab();
        m_REISDetailCtrl = preObject.GetComponent<REISDetailCtrl>();

        m_popupCtrl.setParent(m_REISDetailPopup.transform);

        m_REISDetailPopup.setTitle("食材の入手方法");
        m_REISDetailPopup.setPanel(new Vector2(-160f, 850f));
        // Defaults for "AreaView"; the "gudeG" affordable case and the "Move" case overwrite size,
        // message offsets, buttons and cancel below.
        m_REISDetailPopup.setMessage(new Vector2(0f, 55f), new Vector2(-80f, -290f));

        m_REISDetailCtrl.setTicket(iTicketA, iTicketS);

        m_REISDetailPopup.setCansel(false);
        m_REISDetailPopup.setMessageTxt(false);
        m_REISDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_REISDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);

        // Unless the area view was asked for, fewer than three missing ingredients, a ready reward
        // ad and a 20 percent roll turn the panel into "Move". For example, a gudeG request with 2
        // missing can become a movie offer even when the user has enough gold.
        if (iPanelType != "AreaView" &&
            iREMTLack < 3 &&
            m_footerCtrl.isPreparedMovieReward() &&
             UnityEngine.Random.value <= 0.2f)
        {
            iPanelType = "Move";
        }

        // The gold check runs only when the panel is still "gudeG" after that roll, so a "Move"
        // panel never gets a gudeG type.
        if (iPanelType == "gudeG")
        {
            // Gold is enough when m_UserGold is equal to or above the cost; for example, 120 gold
            // covers a cost of 60 and 50 does not.
            if (m_UserGold >= iGoldEgg)
            {
                m_REISDetailCtrl.setGudeGType(REISDetailCtrl.gudeGType.gudeG);
            }
            else
            {
                m_REISDetailCtrl.setGudeGType(REISDetailCtrl.gudeGType.Lack);
            }
        }
        switch (iPanelType)
        {
            case "AreaView":
                m_REISDetailCtrl.setPanelType(REISDetailCtrl.PanelType.AreaView);
                // The area list is fetched after the popup is set up, so the area entries appear
                // asynchronously.
                StartCoroutine(setRecipeISList(m_REISDetailCtrl, iRecipeCD));
                break;

            case "gudeG":
                setLackType(LackType.Gold);
                m_REISDetailCtrl.setPanelType(REISDetailCtrl.PanelType.gudeG);
                m_REISDetailCtrl.setgudeGText(String.Format("{0}", iGoldEgg));
                REISDetailCtrl.gudeGType gudeGType = m_REISDetailCtrl.getGudeGType();
                if (gudeGType == REISDetailCtrl.gudeGType.gudeG)
                {
                    m_REISDetailPopup.setTitle(iRecipeName);
                    m_REISDetailPopup.setPanel(new Vector2(-160f, 955f));
                    m_REISDetailPopup.setMessage(new Vector2(0f, -30f), new Vector2(-80f, -60f));
                    m_REISDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
                    m_REISDetailPopup.setCansel(true);
                }
                else
                {
                    m_REISDetailPopup.setTitle("ぐでたまゴールド不足");
                    m_REISDetailCtrl.setgudeGLackText("所持ぐでたまゴールドが\n<color=#ff0000>不足</color>しています。");
                    // With too little gold, the Double buttons offer the gold store through the
                    // Accept handler and a cancel through the Reject handler.
                    m_REISDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);

                }
                break;
            case "Move":
                setLackType(LackType.Moive);
                m_REISDetailPopup.setTitle("動画を視聴で料理を開始");
                m_REISDetailCtrl.setPanelType(REISDetailCtrl.PanelType.Move);
                m_REISDetailPopup.setPanel(new Vector2(-160f, 955f));
                m_REISDetailPopup.setMessage(new Vector2(0f, -30f), new Vector2(-80f, -60f));
                m_REISDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
                m_REISDetailPopup.setCansel(true);
                break;
            default:
                break;

        }

        // The controller is opened before the cooking handlers are attached below.
        m_REISDetailCtrl.open();

        // Cooking handlers exist only on "gudeG" and "Move" panels. Each handler closes over
        // iPanelType: "Move" plays a reward ad before recording the choice, while the other panels
        // record it at once.
        if (iPanelType != "AreaView")
        {
            m_REISDetailCtrl.setOngudeChefEvent(delegate ()
            {
                if (iPanelType == "Move")
                {
                    StartCoroutine(setMovieReward(CockingType.N, _lackType, iRecipeCD));
                }
                else
                {
                    setCockingType(CockingType.N, _lackType, iRecipeCD);
                    onClickBtnToCockingResult();
                }
            });

            // The same coin tiers as the recipe detail popup decide which of CR and CSR get
            // handlers and which names go to setChefButton.
            if (m_UserCoin >= m_ChefCoin)
            {
                m_REISDetailCtrl.setOnChefEvent(delegate ()
                {
                    if (iPanelType == "Move")
                    {
                        StartCoroutine(setMovieReward(CockingType.CR, _lackType, iRecipeCD));
                    }
                    else
                    {
                        setCockingType(CockingType.CR, _lackType, iRecipeCD);
                        onClickBtnToCockingResult();
                    }
                });

                if (m_UserCoin >= m_TopChefCoin)
                {
                    m_REISDetailCtrl.setOnTopChefEvent(delegate ()
                    {
                        if (iPanelType == "Move")
                        {
                            StartCoroutine(setMovieReward(CockingType.CSR, _lackType, iRecipeCD));
                        }
                        else
                        {
                            setCockingType(CockingType.CSR, _lackType, iRecipeCD);
                            onClickBtnToCockingResult();
                        }
                    });
                }
                else
                {
                    m_REISDetailCtrl.setChefButton(CockingType.CSR.ToString());
                }
            }
            else
            {
                m_REISDetailCtrl.setChefButton(CockingType.CR.ToString());
                m_REISDetailCtrl.setChefButton(CockingType.CSR.ToString());
            }

            m_REISDetailCtrl.setOnTicketAEvent(delegate ()
            {
                if (iPanelType == "Move")
                {
                    StartCoroutine(setMovieReward(CockingType.TR, _lackType, iRecipeCD));
                }

                else
                {
                    setCockingType(CockingType.TR, _lackType, iRecipeCD);
                    onClickBtnToCockingResult();
                }
            });

            m_REISDetailCtrl.setOnTicketSEvent(delegate ()
            {
                if (iPanelType == "Move")
                {
                    StartCoroutine(setMovieReward(CockingType.TSR, _lackType, iRecipeCD));
                }
                else
                {
                    setCockingType(CockingType.TSR, _lackType, iRecipeCD);
                    onClickBtnToCockingResult();
                }
            });

            m_REISDetailCtrl.setChefButtonText(String.Format("{0}", m_ChefCoin));
            m_REISDetailCtrl.setTopChefButtonText(String.Format("{0}", m_TopChefCoin));
        }

        // All four button events are registered every time; the ButtonType chosen above decides
        // which of them the shell shows.
        m_REISDetailPopup.setOnOKEvent(delegate ()
        {
            m_REISDetailPopup.close();
        });

        m_REISDetailPopup.setOnAcceptEvent(delegate ()
        {
            OnStorePopup();
        });

        m_REISDetailPopup.setOnRejectEvent(delegate ()
        {
            m_REISDetailPopup.close();
        });

        m_REISDetailPopup.setOnCanselEvent(delegate ()
        {
            m_REISDetailPopup.close();
        });

        m_REISDetailPopup.setOKButtonText("OK", false);
        m_REISDetailPopup.setAcceptButtonText("ぐでたま\nゴールド購入", false);
        m_REISDetailPopup.setRejectButtonText("キャンセル", false);

    }

    /// <summary>
    /// The store popup is built once and kept. Later calls skip construction and only reopen it, so
    /// its handlers and texts are set only on the first call.
    /// </summary>
    public void OnStorePopup()
    {
        if (m_StorePopup == null)
        {
            // プレハブの参照を取得
            string mainTitle = "ぐでたまゴールド購入";

            m_StorePopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
            m_StorePopup.name = "StoreDetail";

            m_StorePopup.setPrefab(m_StoreDetail);
            GameObject preObject = m_StorePopup.getPrefab();
            m_StorePopupCtrl = preObject.GetComponent<StorePopupCtrl>();

            m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);

            m_popupCtrl.setParent(m_StorePopup.transform);

            m_StorePopup.setTitle(mainTitle);
            m_StorePopup.setPanel(new Vector2(-160f, 1400f));
            m_StorePopup.setMessage(new Vector2(0f, 30f), new Vector2(-80f, -320f));
            m_StorePopup.setMessageTxt(false);
            m_StorePopup.setCansel(true);
            m_StorePopup.setOnCanselEvent(delegate ()
            {
                m_StorePopup.close();
            });

            m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);

            m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記", true);
            m_StorePopup.setOnAcceptEvent(delegate ()
            {
                // The click wall blocks input while the web view page loads; finishWebViewAPI runs
                // when loading ends.
                SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);

                StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(m_userID,
                                                                 WebViewDataCtrl.Instance.getUrl((int)WebViewDataCtrl.UrlType.AOSCT),
                                                                 (int)WebViewDataCtrl.UrlType.AOSCT,
                                                                 false,
                                                                 finishWebViewAPI)
                );
                // The store closes as soon as loading starts; openStorePopup reopens it after the
                // web view popup.
                m_StorePopup.close();
            });

            m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);
            m_StorePopup.setOnRejectEvent(delegate ()
            {
                // UI注意Activeをオンに変更
                SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);

                StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(m_userID,
                                                                 WebViewDataCtrl.Instance.getUrl((int)WebViewDataCtrl.UrlType.AOS),
                                                                 (int)WebViewDataCtrl.UrlType.AOS,
                                                                 false,
                                                                 finishWebViewAPI)
                );
                m_StorePopup.close();
            });
        }
        // ポップアップを開く
        m_StorePopup.open();
        // The shell and its store controller are both opened on every call.
        m_StorePopupCtrl.open();
        // The reject button's sound effect is set on each opening.
        m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>()._seName =
                ResourcePath.audio._se._buttonOK;
        // The StorePopupCtrl component is disabled right after its open call, on every opening.
        m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;
    }

    private void finishWebViewAPI(string iUrl, int iWebType, bool iViewFlag)
    {
        // The page is shown through the store controller, with openStorePopup as the callback that
        // brings the store back afterwards.
        m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, openStorePopup);
    }

    public void openStorePopup()
    {
        // OnStorePopup already opens the shell; the next line opens it a second time.
        OnStorePopup();
        m_StorePopup.open();
    }

    /// <summary>
    /// エリアの親を取得
    /// </summary>
    public Transform setAreaParent()
    {
        // Despite its name, this returns the area parent that the recipe controller builds into.
        return m_REARparent;
    }

    public Transform getScroller()
    {
        return m_scrollerbar;
    }

    public List<TUserItemVEntity> getTicket()
    {
        return m_IMDataList;
    }

    public void setCompletionRate(int iNum, int iMax)
    {
        // Formats the rate as "done / total", for example 12 and 40 give "12 / 40".
        m_RETxt.text = string.Format("{0} / {1}", iNum, iMax);
    }

    public void activeCompletionRate()
    {
        m_RETxt.gameObject.SetActive(true);
    }

    /// <summary>
    /// シーン移動（料理結果）
    /// </summary>
    public void onClickBtnToCockingResult()
    {
        // The scene index is looked up by scene name, and the popups are cleared after the change
        // is requested.
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc31CockingResult")._index);
        ClearPopup();
    }

    /// <summary>
    /// シーン移動（所持食材スクロール）
    /// </summary>
    public void onClickBtnToUserItems()
    {
        // The static flag is set before the change so that Sc72UserItems can read it when it
        // starts.
        Sc72UserItems.m_SceneChangeFlag = true;
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc72UserItems")._index);
        ClearPopup();
    }

    /// <summary>
    /// 表示切替（レシピマップ）
    /// </summary>
    public void onClickBtnToArea(bool iIsOn)
    {
        // Toggles raise events when turned both on and off; only the on event is handled, so
        // switching tabs does the work once.
        if (!iIsOn)
        {
            return;
        }

        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", string.Empty);
        // Shows the area panel and starts loading its data; the two tab handlers below do the same
        // for their own panels.
        setGameObject(SearchType.RecipeArea, true);
        StartCoroutine(recipeCtrl.loadRecipeAreaData());
    }

    /// <summary>
    /// 表示切替（料理別レシピ）
    /// </summary>
    public void onClickBtnToType(bool iIsOn)
    {
        if (!iIsOn)
        {
            return;
        }

        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", string.Empty);
        setGameObject(SearchType.Recipe, true);
        // Passes the current list fields and button pool by reference; a list is still null if its
        // setter has not run yet.
        StartCoroutine(recipeCtrl.loadRecipeData(SearchType.Recipe.ToString(), m_RETYDataList, m_REISTYDataList, m_RETYButtonPool, m_RETYparent));
    }

    /// <summary>
    /// 表示切替（料理番号順レシピ）
    /// </summary>
    public void onClickBtnToRecipeNum(bool iIsOn)
    {
        if (!iIsOn)
        {
            return;
        }

        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", string.Empty);
        setGameObject(SearchType.RecipeNum, true);
        StartCoroutine(recipeCtrl.loadRecipeData(SearchType.RecipeNum.ToString(), m_RENMDataList, m_REISNMDataList, m_RENMButtonPool, m_RENMparent));
    }

    //ポップアップの設置
    public void onClickBtnToMovieDetailPopup()
    {
        // The popup is created and then opened here, while createMovieInterstitialPopup has
        // already called open itself.
        createMovieInterstitialPopup();
        m_MovieInterstitialPopup.open();
    }

    public void onClickBtnToREDetailPopup(string iCD, string iName, Sprite iImage, int iNum, int iTicketA, int iTicketS, Image[] iREISImg, int[] iREISCount, int[] iREISUser, bool[] iREISFlg)
    {
        // The detail popup is created and then opened; createREDetailDGPopup itself only opens the
        // inner controller.
        createREDetailDGPopup(iCD, iName, iImage, iNum, iTicketA, iTicketS, iREISImg, iREISCount, iREISUser, iREISFlg);
        m_REDetailPopup.open();
    }

    public void onClickBtnToREISDetailPopup(string iPanelType, int iREMTLack, int iGoldEgg, string iRecipeName, string iRecipeCD, int iTicketA, int iTicketS)
    {
        // Same create-then-open order; for "AreaView" the area list keeps loading after this
        // returns.
        createREISDetailPopup(iPanelType, iREMTLack, iGoldEgg, iRecipeName, iRecipeCD, iTicketA, iTicketS);
        m_REISDetailPopup.open();
    }

}
