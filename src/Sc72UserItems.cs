/*
 * Runs the user item screen. It first loads the popup and row prefabs. It then fetches the user's
 * money and three item lists (boost items, ingredients, tickets) and builds one tab of rows per
 * list, building each tab only the first time it is shown. Ingredient rows get a sell button that
 * opens a sell popup, and a separate entry point opens a storage-expansion popup whose OK action
 * depends on the remaining expansions and the user's money. Both actions run through saveData, and
 * saveApiFinishedCoroutine reads the shared m_SellOrUpperLimitReleaseFlag to decide whether to
 * rebuild the ingredient tab or show the next expansion popup. The ingredient capacity label is
 * refreshed after every load and save callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Sc72UserItems : SceneBase
{
    private GameObject m_PopupCommonDG = null;
    private GameObject m_SellFoodStaffDetail = null;
    private GameObject m_UpperLimitReleaseDetail = null;
    private GameObject m_StoreDetail = null;
    private GameObject m_ResBar = null;
    private CommonDGPopupCtrl m_SellFoodStaffPopup = null;
    private CommonDGPopupCtrl m_UpperLimitReleasePopup = null;
    private CommonDGPopupCtrl m_StorePopup = null;
    private CommonDGPopupCtrl m_ResultPopup = null;
    private SellFoodstaffCtrl m_SellFoodstaffCtrl = null;
    private UpperLimitReleaseCtrl m_UpperLimitReleaseCtrl = null;
    private List<TUserItemBoostVEntity> m_BoostItemDataList = null;
    private List<TUserIngredientsVEntity> m_IngredientsDataList = null;
    private List<TUserItemVEntity> m_TicketDataList = null;
    private GameObject m_SaveBoxContentObject = null;
    private ItemListDataCtrl m_ItemListDataCtrl = null;

    [SerializeField]
    private GameObject[] _contentParentsObjects = null;
    [SerializeField]
    private GameObject[] _contentsObjects = null;
    [SerializeField]
    private GameObject[] _textNotItem = null;

    private StorePopupCtrl m_StorePopupCtrl = null;

    [SerializeField]
    private PopupCtrl _popupCtrl = null;

    private static bool _sceneChangeFlag = false;
    /// <summary>
    /// Write-only switch set from outside the class. When it is true at initialization, the screen
    /// opens on tab 1 instead of tab 0 and the back scene is overridden. backButtonNextSceneChange
    /// then clears it, so it affects a single initialization only.
    /// </summary>
    public static bool m_SceneChangeFlag
    {
        set { _sceneChangeFlag = value; }
    }

    /// <summary>
    /// Scene name assigned to _backScene when the screen is entered with _sceneChangeFlag set.
    /// </summary>
    private const string SCENENAME = "Sc30Cocking";

    [SerializeField]
    private Text _ingredientsBoxMax = null;

    [SerializeField]
    private Toggle[] _itemTypeTgls = null;

    /// <summary>
    /// The values 0, 1 and 2 are passed as the load type to loadAsyc. They also serve as tab
    /// indices into _contentParentsObjects, _contentsObjects, _textNotItem, _itemTypeTgls and
    /// m_OpenFlags, as in createTab((int)GetApiType.FOODSTUFF).
    /// </summary>
    private enum GetApiType
    {
        CONVENIENTITEM,
        FOODSTUFF,
        TICKET,
    }

    //売却、拡張どっちのAPIを呼んでいるか識別するフラグ
    private bool m_SellOrUpperLimitReleaseFlag;

    //アイテムボックスにあるアイテム数,アイテムが売れる金額,値段
    private int m_UserId = 0;
    /// <summary>
    /// Sum of money and money_free. It is compared with m_ExtBoxMoney to decide whether a storage
    /// expansion is affordable.
    /// </summary>
    private int m_UserMoney = 0;
    private int m_SaveType = 0;
    /// <summary>
    /// When m_ExtBoxUpNum is 0, the expansion entry point shows the cannot-expand-further result
    /// instead of an expansion popup. Both this value and m_ExtBoxMoney are overwritten by the load
    /// and save callbacks.
    /// </summary>
    private int m_ExtBoxUpNum = 0;
    private int m_ExtBoxMoney = 0;
    /// <summary>
    /// Value from the load and save callbacks, handed to SellFoodstaffCtrl each time a sell popup
    /// is built.
    /// </summary>
    private int m_SellIngredientsToCoin = 0;

    public delegate void ActionPopUpDelegate(int iValue);
    /// <summary>
    /// Holds a single handler at a time, because createUpperLimitReleasePopup clears it before
    /// adding the handler for the chosen popup type.
    /// </summary>
    private ActionPopUpDelegate m_PopUpDelegate = null;

    /// <summary>
    /// 開いているタブの状態を保存する変数
    /// </summary>
    private int m_SaveParentObjectType = 0;

    /// <summary>
    /// どのタブが最初に開かれたかを見るフラグ
    /// </summary>
    private bool[] m_OpenFlags = new bool[3] { false, false, false };

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override IEnumerator onInitialize()
    {
        // Index of the tab opened first: 0 by default, or 1 when arriving with _sceneChangeFlag
        // set.
        int aType = 0;

        //Prefabの初期化
        m_UserId = new UserDataCtrl().getUser().user_id;
        m_ItemListDataCtrl = ItemListDataCtrl.Instance;

        if (m_ItemListDataCtrl == null) Debug.Log("Null");

        // Replaces the serialized reference with the popup controller from the shared UI; every
        // popup built here is parented through it.
        _popupCtrl = VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;

        // The five prefabs load one after another, each yield waiting for its own request. Their
        // assets are read only after all five have finished, so the popup builders must not run
        // before this coroutine gets past the loads.
        ResourceRequest aRequestPopupCommondDG = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return aRequestPopupCommondDG;

        ResourceRequest aRequestPopupBuyFoodstaffCtrlDetail = Resources.LoadAsync<GameObject>(ResourcePath.useritems._sellFoodstaffDetail);
        yield return aRequestPopupBuyFoodstaffCtrlDetail;

        ResourceRequest aRequestPopupUpperLimitReleaseCtrlDetail = Resources.LoadAsync<GameObject>(ResourcePath.useritems._upperLimitReleaseDetail);
        yield return aRequestPopupUpperLimitReleaseCtrlDetail;

        ResourceRequest aRequestStoreDetail = Resources.LoadAsync<GameObject>(ResourcePath.shop._storeDetail);
        yield return aRequestStoreDetail;

        ResourceRequest aBarRequest = Resources.LoadAsync<GameObject>(ResourcePath.useritems._btnBarItem);
        yield return aBarRequest;

        m_PopupCommonDG = aRequestPopupCommondDG.asset as GameObject;
        m_SellFoodStaffDetail = aRequestPopupBuyFoodstaffCtrlDetail.asset as GameObject;
        m_UpperLimitReleaseDetail = aRequestPopupUpperLimitReleaseCtrlDetail.asset as GameObject;
        m_StoreDetail = aRequestStoreDetail.asset as GameObject;

        m_ResBar = aBarRequest.asset as GameObject;

        // Default current content object until setTab points it at the tab actually opened.
        m_SaveBoxContentObject = _contentsObjects[0];

        //押されたボタンに応じてタブを開く
        if (_sceneChangeFlag == true)
        {
            aType = 1;
            backButtonNextSceneChange();
        }
        // readData fetches everything and builds the first tab before the toggle sound listeners
        // are added below.
        yield return StartCoroutine(readData(aType));

        //ItemList内のサウンドをイベント生成時に登録したものに変更
        setFirstButtonSESound();
    }

    /// <summary>
    /// ItemList内のサウンドをイベント生成時に登録したものに変更
    /// </summary>
    private void setFirstButtonSESound()
    {

        // Adds a PlaySoundEffectEvent to each tab toggle and plays it on every value change.
        // Because this runs after setTab has already switched the first toggle on, that initial
        // selection plays no sound from these listeners.
        foreach (Toggle tgl in _itemTypeTgls)
        {
            PlaySoundEffectEvent iEffect = tgl.gameObject.AddComponent<PlaySoundEffectEvent>();
            iEffect._seName = ResourcePath.audio._se._buttonOK;

            tgl.onValueChanged.AddListener(
                (x) => {
                    iEffect.play();
                });
        }

    }

    /// <summary>
    /// アイテム使用シーンから戻ってきた時にかぶせたシーンを
    /// 設備バナーに変更する変数
    /// </summary>
    private void backButtonNextSceneChange()
    {
        _backScene = SCENENAME;
        _sceneChangeFlag = false;
    }

    protected override IEnumerator onTerminate()
    {
        return base.onTerminate();
    }

    /// <summary>
    /// APIでデータを取得する一連の処理
    /// </summary>
    private IEnumerator readData(int iType)
    {
        //ユーザ情報のAPI
        IEnumerator aIterator = new UserDataCtrl().getUserInfoAsync(m_UserId);
        // Yielding the iterator runs the user info request; afterwards its Current holds the
        // resulting TUserVEntity.
        yield return aIterator;

        TUserVEntity aUser = aIterator.Current as TUserVEntity;
        m_UserMoney = aUser.money + aUser.money_free;

        //3つのAPI統合処理(アイテムリスト、食材リスト、チケットリスト)
        //アイテムリスト
        yield return m_ItemListDataCtrl.loadAsyc<TUserItemBoostVEntity>(m_UserId, (int)GetApiType.CONVENIENTITEM, laodApiFinishedCoroutine);
        //食材リスト
        yield return m_ItemListDataCtrl.loadAsyc<TUserIngredientsVEntity>(m_UserId, (int)GetApiType.FOODSTUFF, laodApiFinishedCoroutine);
        //チケットリスト
        yield return m_ItemListDataCtrl.loadAsyc<TUserItemVEntity>(m_UserId, (int)GetApiType.TICKET, laodApiFinishedCoroutine);

        // The three list loads run in sequence, and each passes laodApiFinishedCoroutine as its
        // callback. The lists are copied from ItemListDataCtrl only after the last load completes,
        // and then the first tab is built.
        m_BoostItemDataList = m_ItemListDataCtrl.getBoostItemList();
        m_IngredientsDataList = m_ItemListDataCtrl.getIngredientsList();
        m_TicketDataList = m_ItemListDataCtrl.getItemList();

        //最初のタブを開く処理
        setTab(iType);
    }

    /// <summary>
    /// 食材を売却するAPI
    /// 食材版では食材のCDが必要なのでflagで区別している
    /// </summary>
    /// <param name="iItemCd">売却する場合の食材の番号</param>
    /// <param name="iSellOrExpansion">flagで区別</param>
    private IEnumerator saveData(string iItemCd, bool iSellOrExpansion)
    {
        // The flag is set by onClickBtnModal or onClickBtnToUpperLimitRelease just before this
        // coroutine starts. True sells the given item code with the quantity currently chosen in
        // the sell popup. False requests a storage expansion, which needs no code or count. The
        // same flag later steers saveApiFinishedCoroutine.
        if (m_SellOrUpperLimitReleaseFlag)
        {
            yield return m_ItemListDataCtrl.saveAsyc(m_UserId, iSellOrExpansion, iItemCd, m_SellFoodstaffCtrl.getFoodstaffNum(), saveApiFinishedCoroutine);
        }
        else
        { 
            //引数はいらないので、空文字、0を入れている
            yield return m_ItemListDataCtrl.saveAsyc(m_UserId, iSellOrExpansion, string.Empty, 0, saveApiFinishedCoroutine);
        }
    }

    /// <summary>
    /// タブを切る一連の処理
    /// </summary>
    /// <param name="iTabType">タブのType</param>
    private void createTab(int iTabType)
    {
        DeepCopy.BaseCopy.Items aList = new DeepCopy.BaseCopy.Items();

        // Receives the row's item data as a parameter, so each sell button's listener keeps its
        // own item instead of the aList variable that is reassigned on every iteration.
        System.Action<Button, DeepCopy.BaseCopy.Items> aOpenPopup = (button, iList) => {
            button.onClick.AddListener(() => {
                createSellFoodStaffPopup(iList);
            });
        };

        // In every case a null list shows that tab's no-item text. A non-null but empty list adds
        // no rows and leaves the text hidden.
        switch (iTabType)
        {
            //便利アイテムがあった場合
            case 0:
                if (m_BoostItemDataList != null)
                {
                    foreach (TUserItemBoostVEntity aData in m_BoostItemDataList)
                    {
                        aList = DeepCopy.BaseCopy.ItemListCopy(m_UserId, aData.item_cd, aData.item_name, aData.item_description, aData.item_num);
                        GameObject aBar = createPrefab(_contentsObjects[iTabType], m_ResBar);
                        UserItemBarCtrl aCtrl = aBar.GetComponent<UserItemBarCtrl>();
                        aCtrl.createContentDetails(aBar, aList, iTabType);
                    }
                }
                else
                {
                    _textNotItem[0].gameObject.SetActive(true);
                }

                break;

            //食材アイテムがあった場合
            case 1:
                if (m_IngredientsDataList != null)
                {
                    foreach (TUserIngredientsVEntity aData in m_IngredientsDataList)
                    {
                        aList = DeepCopy.BaseCopy.ItemListCopy(m_UserId, aData.ingredient_cd, aData.ingredient_name, aData.ingredient_description, aData.ingredient_num);
                        GameObject aBar = createPrefab(_contentsObjects[iTabType], m_ResBar);
                        UserItemBarCtrl aCtrl = aBar.GetComponent<UserItemBarCtrl>();
                        aCtrl.createContentDetails(aBar, aList, iTabType);
                        // Only ingredient rows are wired to the sell popup; boost item and ticket
                        // rows get no click action here.
                        aOpenPopup(aCtrl._buttonSell, aList);
                    }
                }
                else
                {
                    _textNotItem[1].gameObject.SetActive(true);
                }
                break;

            //チケットアイテムがあった場合
            case 2:
                if (m_TicketDataList != null)
                {
                    foreach (TUserItemVEntity aData in m_TicketDataList)
                    {
                        aList = DeepCopy.BaseCopy.ItemListCopy(m_UserId, aData.item_cd, aData.item_name, aData.item_description, aData.item_num);
                        GameObject aBar = createPrefab(_contentsObjects[iTabType], m_ResBar);
                        UserItemBarCtrl aCtrl = aBar.GetComponent<UserItemBarCtrl>();
                        aCtrl.createContentDetails(aBar, aList, iTabType);
                    }
                }
                else
                {
                    _textNotItem[2].gameObject.SetActive(true);
                }
                break;

        }

    }

    /// <summary>
    /// インスタンスを生成して、親に設定するメソッド
    /// </summary>
    /// <param name="iParentObject">親にさせたいオブジェクト</param>
    /// <param name="iPrefabObject">インスタンス化したいプレハブ</param>
    public GameObject createPrefab(GameObject iParentObject,GameObject iPrefabObject)
    {
        GameObject aPrefab = null;
        // SetParent keeps the world transform, so resetting the local position and scale
        // afterwards puts the new row at the parent's origin with unit scale.
        aPrefab = Instantiate(iPrefabObject);
        aPrefab.gameObject.transform.SetParent(iParentObject.transform);
        aPrefab.gameObject.transform.localPosition = Vector3.zero;
        aPrefab.gameObject.transform.localScale = Vector3.one;
        return aPrefab;
    }

    private void createSellFoodStaffPopup(DeepCopy.BaseCopy.Items iList)
    {
        // Keeps at most one sell popup: any previous instance is destroyed before a new one is
        // built from the common popup prefab.
        if (m_SellFoodStaffPopup != null) Destroy(m_SellFoodStaffPopup.gameObject);

        m_SellFoodStaffPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_SellFoodStaffPopup.name = "SellFoodstaffDetailParent";

        m_SellFoodStaffPopup.setPrefab(m_SellFoodStaffDetail);
        GameObject aPrefab = m_SellFoodStaffPopup.getPrefab();
        m_SellFoodstaffCtrl = aPrefab.GetComponent<SellFoodstaffCtrl>();

        _popupCtrl.setParent(m_SellFoodStaffPopup.transform);

        m_SellFoodStaffPopup.setTitle(iList.item_name);

        m_SellFoodStaffPopup.setPanel(new Vector2(-160, 1100));
        m_SellFoodStaffPopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));
        m_SellFoodStaffPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_SellFoodStaffPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);

        m_SellFoodStaffPopup.setMessageType(PopupBase.MessageType.Simple);

        m_SellFoodStaffPopup.setMessageArea(false);
        m_SellFoodStaffPopup.setMessageTxt(false);

        m_SellFoodStaffPopup.setCansel(true);

        m_SellFoodStaffPopup.setOnCanselEvent(delegate ()
        {
            m_SellFoodStaffPopup.close();
        });

        m_SellFoodStaffPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);

        m_SellFoodStaffPopup.setOKButtonText("売却", false);

        // OK starts the sale for this row's item code. The quantity is not captured here; saveData
        // reads it from m_SellFoodstaffCtrl when it runs.
        m_SellFoodStaffPopup.setOnOKEvent(delegate ()
        {
            onClickBtnModal(iList.item_cd);
        });

        // Gives the detail controller the OK button, the item data and the per-ingredient coin
        // value so it can build the sale contents.
        m_SellFoodstaffCtrl.initializeSetting(m_SellFoodStaffPopup._btnOK, iList, m_SellIngredientsToCoin);

        m_SellFoodStaffPopup.open();
    }

    //もっと容量を増やす
    private void createUpperLimitReleasePopup(int iCallType)
    {
        string aOkButtonName = string.Empty;
        int aPopUpType = 0;

        // Reset so that the += below leaves exactly one handler. Call type 0 offers a coin-paid
        // expansion whose OK starts the save. Type 1 confirms completion and only closes. Type 2
        // sends OK to the store popup.
        if(m_PopUpDelegate != null) m_PopUpDelegate = null;

        switch (iCallType)
        {
            //コインで拡張
            case 0:
                aOkButtonName = "OK";
                aPopUpType = 1;
                m_PopUpDelegate += onClickBtnToUpperLimitRelease;
                break;

            //拡張完了
            case 1:
                aOkButtonName = "OK";
                aPopUpType = 0;
                m_PopUpDelegate += onClickBtnToUpperLimitReleaseFinish;
                break;

            //ゴールド購入
            case 2:
                aOkButtonName = "ぐでたまゴールド購入";
                aPopUpType = 0;
                m_PopUpDelegate += OnStorePopup;
                break;

            default:
                break;
        
        }

        // As with the sell popup, the previous expansion popup is destroyed so only one instance
        // exists.
        if (m_UpperLimitReleasePopup != null) Destroy(m_UpperLimitReleasePopup.gameObject);

        m_UpperLimitReleasePopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_UpperLimitReleasePopup.name = "UpperLimitReleaseDetailParent";

        m_UpperLimitReleasePopup.setPrefab(m_UpperLimitReleaseDetail);

        GameObject aPrefab = m_UpperLimitReleasePopup.getPrefab();
        m_UpperLimitReleaseCtrl = aPrefab.GetComponent<UpperLimitReleaseCtrl>();

        _popupCtrl.setParent(m_UpperLimitReleasePopup.transform);

        m_UpperLimitReleasePopup.setTitle("食材庫拡張");

        m_UpperLimitReleasePopup.setPanel(new Vector2(-160, 1200));
        m_UpperLimitReleasePopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));
        m_UpperLimitReleasePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_UpperLimitReleasePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);

        m_UpperLimitReleasePopup.setMessageType(PopupBase.MessageType.Simple);

        m_UpperLimitReleasePopup.setMessageArea(false);
        m_UpperLimitReleasePopup.setMessageTxt(false);

        m_UpperLimitReleasePopup.setCansel(true);

        m_UpperLimitReleasePopup.setOnCanselEvent(delegate ()
        {
            m_UpperLimitReleasePopup.close();
        });

        m_UpperLimitReleasePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);

        m_UpperLimitReleasePopup.setOKButtonText(aOkButtonName, false);

        m_UpperLimitReleasePopup.setOnOKEvent(delegate ()
        {
            // Invokes whatever m_PopUpDelegate holds at click time. None of the three handlers
            // uses the int argument.
            m_PopUpDelegate(aPopUpType);
        });

        // The detail controller receives the call type together with the configured expansion
        // amount and the current expansion price.
        m_UpperLimitReleaseCtrl.initializeSetting(iCallType, AppDefine.instance._nums._ingredientsLimitExpandAmount, m_ExtBoxMoney);

        m_UpperLimitReleasePopup.open();
    }

    public void OnStorePopup(int value)
    {
        // The store popup is built only on the first call and then reused; later calls go straight
        // to reopening it.
        if (m_StorePopup == null)
        {

            string aOkButtonName = "ぐでたまゴールド購入";
            m_StorePopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
            m_StorePopup.name = "StoreDetail";

            m_StorePopup.setPrefab(m_StoreDetail);

            GameObject aPrefab = m_StorePopup.getPrefab();
            m_StorePopupCtrl = aPrefab.GetComponent<StorePopupCtrl>();

            _popupCtrl.setParent(m_StorePopup.transform);

            m_StorePopup.setTitle(aOkButtonName);

            m_StorePopup.setPanel(new Vector2(-160, 1400));
            m_StorePopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));
            m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
            m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);

            m_StorePopup.setMessageType(PopupBase.MessageType.Simple);

            m_StorePopup.setMessageArea(false);
            m_StorePopup.setMessageTxt(false);

            m_StorePopup.setCansel(true);

            m_StorePopup.setOnCanselEvent(delegate ()
            {
                m_StorePopup.close();
            });

            m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);

            m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記", true);

            // Both notice buttons raise the shared click wall and start a web view load for their
            // URL type. finishWebViewAPI then hands the result to StorePopupCtrl.
            m_StorePopup.setOnAcceptEvent(delegate ()
            {
                VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive(true);
                StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl((int)WebViewDataCtrl.UrlType.AOSCT), (int)WebViewDataCtrl.UrlType.AOSCT, false, finishWebViewAPI));
            }
            );
            m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>()._seName = ResourcePath.audio._se._buttonOK;
            m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);

            m_StorePopup.setOnRejectEvent(delegate ()
            {
                VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive(true);
                StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl((int)WebViewDataCtrl.UrlType.AOS), (int)WebViewDataCtrl.UrlType.AOS, false, finishWebViewAPI));
            }
            );
        }

        m_StorePopup.open();
        m_StorePopupCtrl.open();
        // Opens the store controller and then disables that same component.
        m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;

    }

    private void createResaultPopup(bool iSellOrRelease)
    {
        string aTitle = string.Empty;
        string aMsg = string.Empty;

        // True produces the sale-completed title and message; false produces the expansion title
        // with the cannot-expand-further message.
        if (iSellOrRelease)
        {
            aTitle = "売却完了";
            aMsg = "食材の売却が完了しました。";
        }
        else
        {
            aTitle = "食材庫拡張";
            aMsg = "これ以上拡張できません。";
        }

        // Only one result popup is kept; the earlier one is destroyed first.
        if (m_ResultPopup != null) Destroy(m_ResultPopup.gameObject);

        m_ResultPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_ResultPopup.name = "SellDetailParent";

        _popupCtrl.setParent(m_ResultPopup.transform);

        m_ResultPopup.setPanel(new Vector2(-160, 700));
        m_ResultPopup.setMessage(new Vector2(0, 10), new Vector2(-100, -380));
        m_ResultPopup.setCansel(true);

        m_ResultPopup.setTitle(aTitle);
        m_ResultPopup.setMessage(aMsg);
        m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        m_ResultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ResultPopup.setMessageType(PopupBase.MessageType.Simple);

        m_ResultPopup.setMessageArea(true);
        m_ResultPopup.setMessageTxt(true);

        m_ResultPopup.open();

        m_ResultPopup.setOnCanselEvent(delegate ()
        {
            m_ResultPopup.close();
        });

        m_ResultPopup.setOKButtonText("OK", false);

        m_ResultPopup.setOnOKEvent(delegate ()
        {
            m_ResultPopup.close();
        });
    }

    /// <summary>
    /// 変数に値を格納するメソッド
    /// </summary>
    public void laodApiFinishedCoroutine(int iIngredientsToCoin, int iExtBoxUpNum, int iExtBoxMoney)
    {
        // Each of the three loads in readData calls this, so afterwards these fields hold the
        // values from the last call.
        m_ExtBoxUpNum = iExtBoxUpNum;
        m_ExtBoxMoney = iExtBoxMoney;
        m_SellIngredientsToCoin = iIngredientsToCoin;

        m_IngredientsDataList = m_ItemListDataCtrl.getIngredientsList();

        if(m_IngredientsDataList != null)
        {
            // The label shows the total ingredient count over the user's box limit. Example: 12
            // items with a limit of 50 shows 12/50, while a null list shows 0/50.
            _ingredientsBoxMax.text = $"{m_ItemListDataCtrl.getIngredientsTotalNumber()}/{new UserDataCtrl().getUser().item_box_limit_num}";
        }
        else
        {
            _ingredientsBoxMax.text = $"{0}/{new UserDataCtrl().getUser().item_box_limit_num}";
        }
    }

    /// <summary>
    /// 売却時に呼ばれるAPIのデータを格納するメソッド、もう一つでメソッド
    /// 化しなかったのはデータを格納する場所が違うから
    /// </summary>
    public void saveApiFinishedCoroutine(int iReturnCd, int iIngredientsToCoin, int iExtBoxUpNum ,int iExtBoxMoney)
    {
        //売却命令をしてたらこちらへ
        if (m_SellOrUpperLimitReleaseFlag)
        {
            // Sale path: store the new values, show the sale result, clear the current rows,
            // refetch the ingredient list and rebuild tab 1 from it.
            m_ExtBoxUpNum = iExtBoxUpNum;
            m_ExtBoxMoney = iExtBoxMoney;
            m_SellIngredientsToCoin = iIngredientsToCoin;

            createResaultPopup(true);
            deleteContent();
            m_IngredientsDataList = m_ItemListDataCtrl.getIngredientsList();
            createTab((int)GetApiType.FOODSTUFF);
        }
        else
        {
            // Expansion path, chosen by return code. Code 0 stores the new expansion count and
            // price and shows the completion popup. Code 1 shows the popup that leads to the
            // store. Code 2 shows the cannot-expand-further result. Any other code shows nothing.
            switch (iReturnCd)
            {
                case 0:
                    m_ExtBoxUpNum = iExtBoxUpNum;
                    m_ExtBoxMoney = iExtBoxMoney;
                    createUpperLimitReleasePopup(1);

                    break;

                case 1:
                    createUpperLimitReleasePopup(2);

                    break;

                case 2:
                    createResaultPopup(false);

                    break;

                default:

                    break;
            }
        }

        // Refreshes the capacity label after either path, using the same format as
        // laodApiFinishedCoroutine.
        if (m_IngredientsDataList != null)
        {
            _ingredientsBoxMax.text = $"{m_ItemListDataCtrl.getIngredientsTotalNumber()}/{new UserDataCtrl().getUser().item_box_limit_num}";
        }
        else
        {
            _ingredientsBoxMax.text = $"{0}/{new UserDataCtrl().getUser().item_box_limit_num}";
        }

    }

    /// <summary>
    /// タブ構成で使われるが、メソッド化
    /// </summary>
    private void deleteContent()
    {
        // Destroys every row under the current content object. It then points
        // m_SaveBoxContentObject at the tab 1 content object regardless of which tab was current.
        if (m_SaveBoxContentObject != null)
        {
            foreach (Transform child in m_SaveBoxContentObject.transform)
            {
                Destroy(child.gameObject);
            }

            m_SaveBoxContentObject = null;
            m_SaveBoxContentObject = _contentsObjects[1];
        }
    }

    /// <summary>
    /// タブ構成で使われるが、メソッド化
    /// </summary>
    public void setTab(int iTabType)
    {
        // Opens the first tab without hiding any other. It records the tab as current, marks it as
        // built and switches its toggle on before building the rows.
        _contentParentsObjects[iTabType].gameObject.SetActive(true);
        m_SaveParentObjectType = iTabType;

        m_SaveType = iTabType;

        m_SaveBoxContentObject = _contentsObjects[iTabType];

        m_OpenFlags[iTabType] = true;

        _itemTypeTgls[iTabType].isOn = true;

        createTab(iTabType);
    }

    /// <summary>
    /// タブ構成で使われるが、メソッド化
    /// </summary>
    public void changeTab(int iTabType)
    {
        //最後に押したボタンはスルーしてやる
        if (m_SaveType == iTabType)
        {
            // Selecting the already current tab does nothing, so no analytics log is sent and no
            // objects change.
            return;
        }

        //1から3にボタンを押し変えた時に起動
        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", string.Empty);

        // Hides the previous tab's parent and content object, then shows the new ones.
        _contentParentsObjects[m_SaveParentObjectType].gameObject.SetActive(false);

        //そして表示させる
        _contentParentsObjects[iTabType].gameObject.SetActive(true);
        m_SaveParentObjectType = iTabType;

        m_SaveType = iTabType;

        //描画用オブジェクトを非表示にする
        m_SaveBoxContentObject.gameObject.SetActive(false);

        m_SaveBoxContentObject = _contentsObjects[iTabType];

        m_SaveBoxContentObject.SetActive(true);

        //タブにチェンジして初めてそのオブジェクトが開かれた時にだけ、createTabを実行する
        if (!m_OpenFlags[iTabType])
        {
            // Rows are built only on a tab's first visit; later visits show the rows that already
            // exist. m_OpenFlags must therefore stay in step with what createTab has built.
            m_OpenFlags[iTabType] = true;
            createTab(iTabType);
        }
    }

    private void finishWebViewAPI(string iUrl, int iWebType, bool iViewFlag)
    {
        // Passes openStorePopup as the callback so the store popup is reopened afterwards.
        m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, openStorePopup); 
    }

    public void openStorePopup()
    {
        // OnStorePopup already opens the reused popup, and open is then called on it a second
        // time.
        OnStorePopup(0);
        m_StorePopup.open();
    }

    public void onClickBtnToUpperLimitReleaseDetail()
    {
        // Example: money 50 plus money_free 30 gives 80. With m_ExtBoxMoney at 100 the type
        // becomes 2 and the popup leads to the store. With a price of 80 or less, the type stays 0
        // and the coin expansion is offered.
        int aType = 0;

        UserDataCtrl aUserDataCtrl = new UserDataCtrl();
        TUserVEntity aEntity = aUserDataCtrl.getUser();
        // Money is reread from the cached user here, not taken from the value set in readData.
        m_UserMoney = aEntity.money + aEntity.money_free;

        if(m_ExtBoxUpNum == 0)
        {
            createResaultPopup(false);
            return;
        }

        if (m_UserMoney < m_ExtBoxMoney)
        {
            aType = 2;
        }

        createUpperLimitReleasePopup(aType);
    }

    /// <summary>
    /// ModalUIから飛んでくるメソッド
    /// </summary>
    private void onClickBtnModal(string iItemCd)
    {
        m_SellOrUpperLimitReleaseFlag = true;
        StartCoroutine(saveData(iItemCd, m_SellOrUpperLimitReleaseFlag));
    }

    public void onClickBtnToUpperLimitRelease(int iValue)
    {
        // Closes the confirmation popup, then starts the expansion save with the flag cleared so
        // the callback takes the expansion path.
        m_UpperLimitReleasePopup.close();
        m_SellOrUpperLimitReleaseFlag = false;
        StartCoroutine(saveData(null, m_SellOrUpperLimitReleaseFlag));
    }

    public void onClickBtnToUpperLimitReleaseFinish(int iValue)
    {
        m_UpperLimitReleasePopup.close();
    }

    public void onClickBtnToAccounting(int iValue)
    {
        m_UpperLimitReleasePopup.close();
    }

    /// <summary>
    /// テストで作ったシーン遷移試験
    /// </summary>
    public void onClickBtnToUserItemDetail()
    {
        // Looks up the build index of the Sc73UserItemDetail scene by name and switches to it.
        int aSceneIndex = BuildScenes.instance.getBuildScene("Sc73UserItemDetail")._index;
        VALVINOR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(aSceneIndex);
    }

    private void OnDestroy()
    {
        // Destroys every child under the shared _popupCtrl transform when this scene object is
        // destroyed. That clears whatever was parented there, not only this scene's popups.
        foreach(Transform child in _popupCtrl.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
