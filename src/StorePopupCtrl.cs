/*
 * Runs an in-app gold store popup. On first open it loads the user's store items, age type and
 * remaining spending limit from the server, loads the button and dialog templates, builds one
 * purchase button per item and registers those items with Unity IAP. A button press checks the
 * network, the age category and the remaining limit before starting a store purchase.
 * ProcessPurchase sends the receipt to the server and keeps the transaction pending, and
 * receiptApiData either re-sends it or shows a result dialog and confirms the purchase. A
 * full-screen mask blocks input from the start of a purchase until it is resolved.
 */
using Firebase.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using NETTimer = System.Timers;

/// <summary>
/// Serves as the IStoreListener passed to UnityPurchasing.Initialize, so the store calls
/// OnInitialized, OnInitializeFailed, ProcessPurchase and OnPurchaseFailed on this instance.
/// </summary>
public class StorePopupCtrl : PopupBase,  IStoreListener
{
    /// <summary>
    /// Parent under which createItemList places the purchase buttons.
    /// </summary>
    [HeaderAttribute("UI")]
    [SerializeField]
    private Transform m_Content;

    [SerializeField]
    private Button m_RejectButton;

    /// <summary>
    /// ポップアップ管理
    /// </summary>
    [SerializeField]
    private PopupCtrl _popupCtrl;

    /// <summary>
    /// 各商品データ
    /// </summary>
    private List<MStoreItemVEntity> m_ItemDataList;

    /// <summary>
    /// Every button instantiated by getFreeButton, kept so createItemList can destroy the previous
    /// set before it rebuilds.
    /// </summary>
    private List<GameObject> m_ButtonPool;
    /// <summary>
    /// Common dialog template, loaded in loadDataAsync, from which the result, age-check and
    /// web-view dialogs are all instantiated.
    /// </summary>
    private GameObject m_PopupCommonDG;

    /// <summary>
    /// Age-entry component taken from the age-check dialog's inner prefab; it drives the OK button
    /// and is closed once the new age has been saved.
    /// </summary>
    private AgeVerifyPopupCtrl m_AgeVerifyPopupCtrl;

    /// <summary>
    /// Loaded templates: the item button, and the inner prefabs of the age-check and web-view
    /// dialogs.
    /// </summary>
    private GameObject m_ResItemButton;
    private GameObject m_ResAgeVerifyDetail;
    private GameObject m_StoreDetail;
    private GameObject m_WebViewDetail;

    /// <summary>
    /// Live dialog instances. The result and web-view dialogs are destroyed and rebuilt on each
    /// show, while the age-check dialog is built once and reused.
    /// </summary>
    private CommonDGPopupCtrl m_ResAgeVerifyPopup;
    private CommonDGPopupCtrl m_ResultPopup;
    private CommonDGPopupCtrl m_WebViewPopup;

    private ShopItemDataCtrl m_ShopItemDataCtrl;
    private StoreItemDataCtrl m_StoreItemDataCtrl;

    private WebViewCtrl m_WebViewPopupCtrl;
    private GameObject m_MaskObject;

    [SerializeField]
    private Text _txtPossessionPassingNum;

    /// <summary>
    /// Contact page address received by returnContactValues and used by the contact button of
    /// failure dialogs.
    /// </summary>
    private string m_Url;
    private int m_UserId;

    /// <summary>
    /// Age category parsed from the user record and matched against the AgeType values in BuyItem.
    /// </summary>
    private int m_AgeType;
    /// <summary>
    /// Remaining spendable amount reported by the store-item load; purchases priced above it are
    /// refused for adult and under-18 users.
    /// </summary>
    private int m_RemainingMoney;

    /// <summary>
    /// Set at the end of loadDataAsync so that later opens skip the whole load.
    /// </summary>
    private bool m_WasLoaded;
    /// <summary>
    /// Set while an age registration is saving and reloading, so that finishStoreItemAPI closes the
    /// age dialog when the reload ends.
    /// </summary>
    private bool m_AgeVerifyPopupFlag;
    /// <summary>
    /// Set after a successful purchase so that the next reload rebuilds the button list.
    /// </summary>
    private bool m_RedrawAfterPurchase;

    // 初期化情報格納変数
    static IStoreController m_StoreController;
    /// <summary>
    /// Number of receipt re-sends made for the current purchase; reset to zero when a failure
    /// dialog is finally shown.
    /// </summary>
    private int m_ApiCounter;
    /// <summary>
    /// Endpoint path passed to AcquisitionDataCtrl to fetch the contact page address.
    /// </summary>
    private static readonly string SURL = "ss/gspt";
    // ユーザーの年齢区分（TUserVEntity.age_type）
    private enum AgeType { AgeUnconfirmed, Adult, Under18, AgeFreezing }
    // WebViewDataCtrl.getUrl の番号（0：特定商取引法）
    private enum WebViewType { Contract = 0 }

    /// <summary>
    /// Registers every loaded item with Unity IAP as a consumable under its store_product_id,
    /// mapped to the per-platform IDs, then starts initialization. It needs m_ItemDataList to be
    /// filled first.
    /// </summary>
    private void Init()
    {
        // storefrontが登録された初期化
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        ConfigurationBuilder builder = ConfigurationBuilder.Instance (module);

        // 商品情報をセットする
        foreach (var item in m_ItemDataList)
            builder.AddProduct(item.store_product_id.ToString(), ProductType.Consumable, new IDs
            {
                { item.product_id_ios, "AppleAppStore" },
                { item.product_id_android, "GooglePlay" },
            });

        // 初期化する
        UnityPurchasing.Initialize(this, builder);
    }
    /// <summary>
    /// アプリ内課金初期化成功イベント
    /// 購入関連の情報を保持する
    /// </summary>
    /// <param name="controller">ストアイベントハンドリングインターフェイス</param>
    /// <param name="extensions">ストア固有機能を提供するインターフェイスのコレクション</param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // 購入関連の情報を保持しておく
        m_StoreController = controller;

        // Until this runs, m_StoreController is null and BuyProductID does nothing.
        new APILogger().LogFormat(LogType.Log, "Unity:OnInitialized: 初期化成功");
    }

    /// <summary>
    /// アプリ内課金初期化失敗イベント
    /// </summary>
    /// <param name="iError">商品情報読み込み失敗の理由</param>
    public void OnInitializeFailed(InitializationFailureReason iError)
    {
        new APILogger().LogFormat(LogType.Log, "Unity:OnInitializeFailed: 初期化失敗" + iError);
        // The failure reason is passed on so that non-release environments can show it in the
        // dialog.
        createResaultPopup((int)AppDefine.ResaultType.InitializationFailure, string.Empty, "Unity:OnInitializeFailed: 初期化失敗" + iError);
    }

    /// <summary>
    /// アプリ内課金商品購入成功イベント
    /// サーバー側にデータ連携を行う
    /// </summary>
    /// <param name="iArgs">購入IAP 商品イベントを処理するパブリック典型的なPurchaseProcessingResult方法に引数が渡される</param>
    /// <returns>
    /// 即時Completeの場合は `PurchaseProcessingResult.Complete`
    /// Pendingの場合は `PurchaseProcessingResult.Pending` 
    /// </returns>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs iArgs)
    {
        //マスクを表示します
        changeMaskActive(true);

        // 購入した商品情報
        Product product = iArgs.purchasedProduct;

        // ストア商品IDが一致する商品を取得
        MStoreItemVEntity aStoreItem = m_ItemDataList.Where(x => string.Equals(x.store_product_id.ToString(), product.definition.id, StringComparison.Ordinal)).FirstOrDefault();

        new APILogger().LogFormat(LogType.Log, "Unity:ストア購入処理終了");

        // The purchased product's definition id is the store_product_id string registered in Init,
        // so this lookup finds the matching item.
        if (aStoreItem != null)
        {
            BuyComplete(aStoreItem, iArgs);
            // Returning Pending keeps the transaction open in the store until receiptApiData or
            // errorStoreContactUs calls ConfirmPendingPurchase after the server answers.
            return PurchaseProcessingResult.Pending;

        }
        else
        {
            new APILogger().LogFormat(LogType.Log, "Unity:対象商品不明による購入失敗！");

            // An unknown product still gets a failure dialog with a contact button, and the
            // purchase is confirmed there before Complete is returned.
            errorStoreContactUs((int)AppDefine.ResaultType.Failure, string.Empty, iArgs);

            return PurchaseProcessingResult.Complete;
        }
    }

    /// <summary>
    /// アプリ内課金商品購入失敗イベント 
    /// 
    /// </summary>
    ///  <param name="iProduct">購入に失敗した商品の情報.</param>
    /// <param name="iFailureReason">購入処理に失敗した理由</param>
    public void OnPurchaseFailed(Product iProduct, PurchaseFailureReason iFailureReason)
    {
        // Only the mask is released here; no dialog is shown for a failed or cancelled store
        // purchase.
        new APILogger().LogFormat(LogType.Log, "Unity:OnPurchaseFailed: 購入失敗OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", iProduct.definition.storeSpecificId, iFailureReason);
        changeMaskActive(false);//マスク非表示処理
    }

    /// <summary>
    /// Buys the product with identifier.
    /// Parameter `iProductId` can set the product identifier defined
    /// on the store side. This function checks for the existence of 
    /// the product later.
    /// </summary>
    /// <param name="iProductId">Product identifier.</param>
    private void BuyProductID(string iProductId)
    {
        // Before initialization succeeds, the request is dropped without showing the mask.
        if (m_StoreController == null)
            return;

        //マスクを表示します
        changeMaskActive(true);

        // 購入リクエストを送る
        try
        {
            // ストアの商品情報を取得
            Product product = m_StoreController.products.WithID(iProductId);

            // 非消費の購入が使用可能か
            if (product != null && product.availableToPurchase)
            {
                // 購入処理を行う
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                // 製品のルックアップの失敗状況を報告する
                new APILogger().LogFormat(LogType.Log, "Unity:製品のルックアップの失敗状況を報告する");
                // The mask must be lowered on every path that does not reach InitiatePurchase,
                // otherwise the screen stays blocked.
                changeMaskActive(false);//マスク非表示処理
            }
        }
        catch (Exception e)
        {
            // 予期せぬ例外を報告して、後で診断することができます
            new APILogger().LogFormat(LogType.Log, "Unity:予期せぬ例外を報告して、後で診断することができます" + e);
            changeMaskActive(false);//マスク非表示処理
        }
    }

    ///ポップアップを開く
    public override void open()
    {
        // 親スクリプトのopen()メソッドを実行
        base.open();

        // 一度もロードを行っていない場合のみ実行
        if (!m_WasLoaded)
            StartCoroutine(loadDataAsync());
    }

    /// <summary>
    /// 開始時のデータをロードする
    /// </summary>
    IEnumerator loadDataAsync()
    {
        // These steps run in order. The user id is needed by the store-item request, and
        // _popupCtrl is replaced by the scene's shared popup controller, under which every dialog
        // here is parented.
        m_UserId = new UserDataCtrl().getUser().user_id;

        // ポップアップにカレントUIを登録
        _popupCtrl = VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;

        m_ShopItemDataCtrl = ShopItemDataCtrl.Instance;
        m_StoreItemDataCtrl = StoreItemDataCtrl.Instance;
        // Waits for the store-item request. Its callback, finishStoreItemAPI, sets m_AgeType and
        // m_RemainingMoney, and m_ItemDataList must be read before createItemList and Init use it.
        yield return m_StoreItemDataCtrl.loadAsyc(m_UserId, finishStoreItemAPI);
        m_ItemDataList = m_StoreItemDataCtrl.getStoreItemList();

        // 公共ポップアップの取得
        var aRequestPopupCommondDG = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        // Each resource load is awaited in turn, so every template is ready before the mask, the
        // list and the dialogs are built.
        yield return aRequestPopupCommondDG;
        m_PopupCommonDG = aRequestPopupCommondDG.asset as GameObject;

        // 商品アイテムボタンの取得
        ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.shop._storeItemButton);

        yield return request;

        // 商品アイテムボタンの登録
        m_ResItemButton = request.asset as GameObject;

        // 年齢確認詳細の取得
        request = Resources.LoadAsync<GameObject>(ResourcePath.shop._ageVerifyDetail);

        yield return request;

        // 年齢確認詳細の登録
        m_ResAgeVerifyDetail = request.asset as GameObject;

        // WEBビュー詳細の取得
        var aRequestWebViewDetail = Resources.LoadAsync<GameObject>(ResourcePath.menu._menuWebViewDetail);
        yield return aRequestWebViewDetail;
        m_WebViewDetail = aRequestWebViewDetail.asset as GameObject;

        // The mask is created before Init because every purchase callback toggles it.
        createMaskObject();
        setPossessionPassingNum();
        // Started as its own coroutine and not awaited, so the list is built without waiting for
        // the contact address.
        StartCoroutine(readContactUp());
        createItemList();

        // 初期化
        Init();

        // Set only after Init, so a second open during loading would start another load.
        m_WasLoaded = true;
    }

    /// <summary>
    /// 商品データを再ロードする
    /// </summary>
    private IEnumerator loadData()
    {
        // Reloads the items and, through finishStoreItemAPI, the age type and remaining limit. It
        // is used after a purchase and after age registration.
        yield return m_StoreItemDataCtrl.loadAsyc(m_UserId, finishStoreItemAPI);
        m_ItemDataList = m_StoreItemDataCtrl.getStoreItemList();
    }
    /// <summary>
    /// Sends the entered birth year and month. int.Parse throws if either is not a whole number,
    /// though onAcceptAgeVerify has already converted both.
    /// </summary>
    IEnumerator saveData(string iYear, string iMonth)
    {
        string aLang = "Japanese";
        yield return m_ShopItemDataCtrl.saveAgeAsyc(m_UserId, aLang, int.Parse(iYear), int.Parse(iMonth));
    }

    private IEnumerator readContactUp()
    {
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("os_type", "Japanese");

        // The server reply is handed to returnContactValues.
        yield return AcquisitionDataCtrl.Instance.loadEntityAsync(SURL, aOpenWith, returnContactValues);
    }

    public void returnContactValues(Dictionary<string, object> iData)
    {
        // The Dictionary indexer throws KeyNotFoundException if the reply has no url entry.
        m_Url = iData["url"].ToString();
    }

    private void createItemList()
    {
        // Index given to each button in list order, for example 0, 1 and 2 for three items.
        int aItemNum = 0;

        //プールサーチ
        if (m_ButtonPool != null)
        {
            // m_Content以下にある子オブジェクトを破棄
            foreach (var aPoolItem in m_ButtonPool)
            {
                // Every button from the previous build is destroyed first, so rebuilding after a
                // purchase does not duplicate the list.
                Destroy(aPoolItem.gameObject);
            }
        }

        foreach (var item in m_ItemDataList)
        {
            GameObject aItemObj = getFreeButton();

            var aStoreItemButtonCtrl = aItemObj.GetComponent<StoreItemButtonCtrl>();
            aStoreItemButtonCtrl.setData(item, aItemNum);

            //単体で引き継ぎをやらないと一連の引き継ぎしかされないので
            MStoreItemVEntity _Data = item;
            //イベントにボタンを握らせる
            aStoreItemButtonCtrl.setOnClickedEvent(() => BuyItem(_Data));

            aItemNum++;
        }
    }

    GameObject getFreeButton()
    {
        if (m_ButtonPool == null)
            m_ButtonPool = new List<GameObject>();

        // Always instantiates a new copy of the loaded button template. SetParent with false keeps
        // the template's local layout under m_Content, and the copy is recorded so the next
        // rebuild can destroy it.
        GameObject aItemObj = Instantiate(m_ResItemButton);
        aItemObj.transform.SetParent(m_Content, false);
        m_ButtonPool.Add(aItemObj);
        return aItemObj;
    }

    /// <summary>
    /// マスクオブジェクト作成
    /// </summary>
    void createMaskObject()
    {
        // マスクオブジェクト作成
        m_MaskObject = new GameObject("Mask");
        // Parented two levels above this popup and moved to the last sibling, so it draws over the
        // popup and the other objects at that level.
        m_MaskObject.transform.SetParent(this.gameObject.transform.parent.parent);
        // Fixed 1080 by 1980 size, centred at the parent's origin, to cover the screen area.
        m_MaskObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1980);
        m_MaskObject.transform.localPosition = Vector3.zero;
        m_MaskObject.transform.localScale = Vector3.one;
        m_MaskObject.transform.SetAsLastSibling();
        // Black at alpha 168/255, about 66% opacity. The Image also receives clicks, so buttons
        // behind it cannot be pressed.
        m_MaskObject.AddComponent<Image>().color = new Color(0, 0, 0, 168f / 255f);
        m_MaskObject.SetActive(false);
    }

    /// <summary>
    /// マスクの表示を切り替える
    /// </summary>
    void changeMaskActive(bool iflag)
    {
        // Requires createMaskObject to have run; before loadDataAsync reaches that point,
        // m_MaskObject is null.
        m_MaskObject.SetActive(iflag);
    }

    /// <summary>
    /// 購入ボタンが押された際の通信、ストア解凍処理
    /// </summary>
    /// <param name="iEntity">押されたボタンの商品データ</param>
    void BuyItem(MStoreItemVEntity iEntity)
    {

        // ネット未接続の場合
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {

            // With no network, no purchase is started and the network dialog is shown without an
            // OK handler.
            createResaultPopup((int)AppDefine.ResaultType.Network, string.Empty, string.Empty);
        }
        //ネットに接続済み
        else
        {
            // Routes by age category. Unconfirmed users must register a birth month first, adult
            // and under-18 users are held to the remaining limit, and age-frozen users skip the
            // limit check.
            switch (m_AgeType)
            {
                case (int)AgeType.AgeUnconfirmed:
                    // Builds the age dialog on first use only, then opens it.
                    openAgeVerifyPopup();
                    m_ResAgeVerifyPopup.open();
                    break;
                case (int)AgeType.Adult:
                    // Example: with 500 remaining and a price of 600, the limit dialog is shown
                    // and no store request is made.
                    if (m_RemainingMoney < iEntity.price)
                    {
                        createResaultPopup((int)AppDefine.ResaultType.ExcessOf, string.Empty, string.Empty);
                        m_ResultPopup.open();
                    }
                    else
                    {
                        BuyProductID(iEntity.store_product_id.ToString());
                    }
                    break;
                case (int)AgeType.Under18:
                    if (m_RemainingMoney < iEntity.price)
                    {
                        createResaultPopup((int)AppDefine.ResaultType.ExcessOf, string.Empty, string.Empty);
                        m_ResultPopup.open();
                    }
                    else
                    {
                        BuyProductID(iEntity.store_product_id.ToString());
                    }
                    break;
                case (int)AgeType.AgeFreezing:
                    BuyProductID(iEntity.store_product_id.ToString());
                    break;
                // A value outside the four categories leaves the tap without effect.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 購入成功時の通信、サーバー、ストア解凍処理
    /// </summary>
    void BuyComplete(MStoreItemVEntity iEntity, PurchaseEventArgs iArgs)
    {
        //１・未認証
        //２・認証済み
        //３・年齢凍結
        string aAgeType = "1";

        // プラットフォームを取得
        string aOS = "Japanese";

        // The receipt sent is the store receipt with every backslash removed, and the age type
        // sent is always 2, whatever the user's category.
        string aReceipt = string.Empty;
        aAgeType = "2";

        //レシート群取得
        aReceipt = iArgs.purchasedProduct.receipt.Replace(@"\", string.Empty);

        // The server check runs as a coroutine and reports to receiptApiData, which decides
        // whether to retry, confirm or show a dialog.
        new APILogger().LogFormat(LogType.Log, "Unity:レシート検証開始");

        //API通信
        StartCoroutine(m_ShopItemDataCtrl.saveAsyc(m_UserId, aOS, aAgeType, iEntity.store_product_id.ToString(), aReceipt, iArgs, receiptApiData));
    }

    /// <summary>
    /// Handles the result of the server's receipt check. The purchase stays pending and the mask
    /// stays up until this method reaches ConfirmPendingPurchase, directly or through
    /// errorStoreContactUs.
    /// </summary>
    private void receiptApiData(int iReturnCd, string iStoreProductId, string iPurchaseId, PurchaseEventArgs iArgs)
    {
        if (iReturnCd == (int)AppDefine.ResaultType.Success)
        {

            new APILogger().LogFormat(LogType.Log, "購入完了:課金処理結果 iReturnCd:" + iReturnCd);

            // Success refreshes the gold count and shows the success dialog, which also starts the
            // item reload. Execution then falls through to confirm the purchase.
            setPossessionPassingNum();
            createResaultPopup((int)AppDefine.ResaultType.Success, string.Empty, string.Empty);
        }
        else
        {
            new APILogger().LogFormat(LogType.Log, "購入失敗");

            // Only the Failure and Confirmation codes are retried; other error codes are shown
            // once.
            if (iReturnCd == (int)AppDefine.ResaultType.Failure || iReturnCd == (int)AppDefine.ResaultType.Confirmation)
            {
                // Retries until the counter equals AppDefine.ApiCounterType.retryCount. Each retry
                // re-sends the same receipt and returns without confirming, so the next answer
                // comes back to this method.
                if (m_ApiCounter != (int)AppDefine.ApiCounterType.retryCount)
                {
                    string aAgeType = "1";

                    // プラットフォームを取得
                    string aOS = "Japanese";

                    aAgeType = "2";

                    //レシート群取得
                    string aReceipt = iArgs.purchasedProduct.receipt.Replace(@"\", string.Empty);

                    //API通信
                    StartCoroutine(m_ShopItemDataCtrl.saveAsyc(m_UserId, aOS, aAgeType, iStoreProductId, aReceipt, iArgs, receiptApiData));

                    m_ApiCounter += 1;

                    return;
                }
                else
                {

                    new APILogger().LogFormat(LogType.Log, "10 times communication retry");

                    // After the last retry, the failure dialog with the contact button is shown
                    // and the purchase is confirmed there.
                    errorStoreContactUs(iReturnCd, iPurchaseId, iArgs);

                    // Returning here avoids a second ConfirmPendingPurchase, since
                    // errorStoreContactUs has already made one.
                    return;
                }
            }
            else
            {
                // A non-retryable error resets the counter and shows its dialog, then falls
                // through to confirm the purchase.
                m_ApiCounter = 0;
                createResaultPopup(iReturnCd, string.Empty, string.Empty);
                m_ResultPopup.open();
            }
        }

        // マスク非表示
        changeMaskActive(false);

        ///ストア解凍処理
        m_StoreController.ConfirmPendingPurchase(iArgs.purchasedProduct);
    }

    /// <summary>
    /// 年齢確認ポップアップを開く
    /// </summary>
    private void openAgeVerifyPopup()
    {
        // The dialog is configured once and reused on later taps. Its OK button starts disabled
        // and is handed to AgeVerifyPopupCtrl together with onAcceptAgeVerify.
        if (m_ResAgeVerifyPopup == null)
        {
            string aTitle = "年齢確認";

            if (m_ResAgeVerifyPopup != null)
            {
                Destroy(m_ResAgeVerifyPopup.gameObject);
            }

            m_ResAgeVerifyPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
            m_ResAgeVerifyPopup.name = "AgeVerifyDetail";
            m_ResAgeVerifyPopup.setPrefab(m_ResAgeVerifyDetail);
            var aPrefab = m_ResAgeVerifyPopup.getPrefab();
            m_AgeVerifyPopupCtrl = aPrefab.GetComponent<AgeVerifyPopupCtrl>();
            _popupCtrl.setParent(m_ResAgeVerifyPopup.transform);
            m_ResAgeVerifyPopup.setTitle(aTitle);
            m_ResAgeVerifyPopup.setPanel(new Vector2(-160, 1400));
            m_ResAgeVerifyPopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));
            m_ResAgeVerifyPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
            m_ResAgeVerifyPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
            m_ResAgeVerifyPopup.setMessageType(PopupBase.MessageType.Simple);
            m_ResAgeVerifyPopup.setMessageArea(false);
            m_ResAgeVerifyPopup.setMessageTxt(false);
            //キャンセルの有無
            m_ResAgeVerifyPopup.setCansel(true);
            //キャンセルボタン
            m_ResAgeVerifyPopup.setOnCanselEvent(() => { m_ResAgeVerifyPopup.close(); });
            m_ResAgeVerifyPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
            //ＯＫボタン
            m_ResAgeVerifyPopup.setOKButtonText("登録", false);
            m_AgeVerifyPopupCtrl.setOnRegistrationEvent(m_ResAgeVerifyPopup._btnOK, onAcceptAgeVerify);
            m_ResAgeVerifyPopup._btnOK.interactable = false;
        }
    }

    /// <summary>
    /// 特定商取引法・資金決済法
    /// </summary>
    public void createWebViewPopup(string iUrl, int iWebType, UnityAction iStorePopupCallBack)
    {
        // Each call destroys any earlier web-view dialog and builds a new one. Type 0
        // (WebViewType.Contract) gets the first title and any other value gets the second.
        string aTitle = string.Empty;
        int aPanelPosY = 0;

        if (m_WebViewPopup != null)
        {
            Destroy(m_WebViewPopup.gameObject);
        }

        if (iWebType == (int)WebViewType.Contract)
        {
            aTitle = "特定商取引法";
        }
        else
        {
            aTitle = "資金決済法";
        }

        aPanelPosY = 1480;

        //プレハブ場所がない場合値を返してリターン
        if (m_PopupCommonDG == null)
        {
            // If the common dialog template was never loaded, the shared click wall is hidden and
            // no dialog is built.
            VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive(false);
            return;
        }
        //通常表示
        m_WebViewPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_WebViewPopup.name = "WebViewDetail";

        //WebViewDetailリソースがなかったら抜け出して消すように
        if (m_WebViewDetail == null)
        {
            // Takes the same exit when the web-view content is missing, destroying the half-built
            // dialog first.
            VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive(false);
            Destroy(m_WebViewPopup.gameObject);
            return;
        }

        m_WebViewPopup.setPrefab(m_WebViewDetail);
        var aPrefab = m_WebViewPopup.getPrefab();

        m_WebViewPopupCtrl = aPrefab.GetComponent<WebViewCtrl>();
        _popupCtrl.setParent(m_WebViewPopup.transform);
        m_WebViewPopup.setTitle(aTitle);
        m_WebViewPopup.setPanel(new Vector2(-60, aPanelPosY));
        m_WebViewPopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));
        m_WebViewPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_WebViewPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_WebViewPopup.setMessageType(PopupBase.MessageType.Simple);
        m_WebViewPopup.setMessageArea(false);
        m_WebViewPopup.setMessageTxt(false);

        //キャンセルの有無
        m_WebViewPopup.setCansel(true);
        //キャンセルボタン
        m_WebViewPopup.setOnCanselEvent(() => { m_WebViewPopupCtrl.closeWebView(); m_WebViewPopup.close(); Destroy(m_WebViewPopup.gameObject); });

        m_WebViewPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        //ＯＫボタン
        m_WebViewPopup.setOKButtonText("OK", false);
        // OK closes the web view and the dialog, runs the caller's callback and then destroys the
        // dialog; cancel does the same without the callback. OK starts disabled and is passed to
        // openWebView along with the URL.
        m_WebViewPopup.setOnOKEvent(() => { m_WebViewPopupCtrl.closeWebView(); m_WebViewPopup.close(); iStorePopupCallBack(); Destroy(m_WebViewPopup.gameObject); });
        //ＯＫボタンを非活性にする
        m_WebViewPopup._btnOK.enabled = false;
        //WebView生成
        m_WebViewPopupCtrl.openWebView(aPrefab.transform, iUrl, m_WebViewPopup._btnOK);

        m_WebViewPopup.open();
    }

    /// <summary>
    /// 購入後の結果ダイアログ
    /// </summary>
    private void createResaultPopup(int iSuccessType, string iContactUs, string iInitializationFailure)
    {
        string aTitle = string.Empty;
        string aMessage = string.Empty;
        string aOKButtonValue = "OK";

        // Picks the title, message and OK label for each result code; codes not listed leave the
        // title and message empty.
        switch (iSuccessType)
        {
            case (int)AppDefine.ResaultType.Success:
                aTitle = "ぐでたまゴールド購入";
                aMessage = "ぐでたまゴールドを購入しました。";
                break;
            case (int)AppDefine.ResaultType.Message:
                aTitle = "ぐでたまゴールド購入";
                // The Message and ExcessOf cases show the same limit text built from
                // m_RemainingMoney; for example, 300 ends the message with 300円.
                aMessage = "設定された利用限度額を超過するため、\n購入出来ません。\n利用限度額は毎月1日にリセットされます。\n\n残りご利用可能金額\n\n" + m_RemainingMoney + "円";
                break;
            case (int)AppDefine.ResaultType.ExcessOf:
                aTitle = "利用限度額";
                aMessage = "設定された利用限度額を超過するため、\n購入出来ません。\n利用限度額は毎月1日にリセットされます。\n\n残りご利用可能金額\n\n" + m_RemainingMoney + "円";
                break;
            case (int)AppDefine.ResaultType.Failure:
                aTitle = "購入失敗";
                // Failure and Confirmation use the contact label for OK. The contact-number line
                // is added only when iContactUs is not the empty string.
                aOKButtonValue = "お問い合わせ";
                if (iContactUs == string.Empty)
                {
                    aMessage = "購入時に予期せぬエラーが発生しました。\n下記の購入お問い合わせ番号と合わせて、\nサポートにお問い合わせください。";
                }
                else
                {
                    aMessage = "購入時に予期せぬエラーが発生しました。\n下記の購入お問い合わせ番号と合わせて、\nサポートにお問い合わせください。\n\n購入お問い合わせ番号：" + iContactUs;
                }
                break;
            case (int)AppDefine.ResaultType.Network:
                aTitle = "ネットワーク接続";
                aMessage = "通信環境の影響で購入処理が中断されました。\n通信環境が良いところで、再度お試しください。";
                break;
            case (int)AppDefine.ResaultType.InitializationFailure:
                aTitle = "通信エラー";
                // Staging and production builds show a short message, while any other environment
                // also shows its name and the initialization error text.
                if ((AppCtrl.environmentName == "staging") || (AppCtrl.environmentName == "production"))
                {
                    aMessage = "通信環境の影響で、\nストア接続が中断されました。\n通信環境をご確認のうえ、\nしばらく時間をおいてから、\n再度お試しください。";
                }
                else
                {
                    aMessage = "通信環境の影響で、ストア接続が中断されました。\n通信環境をご確認のうえ、しばらく時間をおいてから、\n再度お試しください。\n現在の環境は" + AppCtrl.environmentName + "です。\nStore登録ビルド以外では課金テストは行えません。\n尚、初期化エラーは以下となります。\n" + iInitializationFailure;
                }
                break;
            case (int)AppDefine.ResaultType.AccreditedFailed:
                aTitle = "年齢確認";
                aMessage = "生年月に不備があります。\n\n入力内容をご確認のうえ、\nお手数ですが再度入力をお願いします。";
                break;
            case (int)AppDefine.ResaultType.Confirmation:
                aTitle = "購入失敗";
                aOKButtonValue = "お問い合わせ";
                if (iContactUs == string.Empty)
                {
                    aMessage = "購入時に予期せぬエラーが発生しました。\n下記の購入お問い合わせ番号と合わせて、\nサポートにお問い合わせください。";
                }
                else
                {
                    aMessage = "購入時に予期せぬエラーが発生しました。\n下記の購入お問い合わせ番号と合わせて、\nサポートにお問い合わせください。\n\n購入お問い合わせ番号：" + iContactUs;
                }
                break;
            default:
                break;
        }

        // A previous result dialog is destroyed so that only one exists at a time.
        if (m_ResultPopup != null)
        {
            Destroy(m_ResultPopup.gameObject);
        }

        m_ResultPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_ResultPopup.name = "GoldBuyDetailParent";
        m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        _popupCtrl.setParent(m_ResultPopup.transform);
        m_ResultPopup.setTitle(aTitle);
        m_ResultPopup.setPanel(new Vector2(-160, 700));
        m_ResultPopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));
        m_ResultPopup.setMessageTxt(true);
        m_ResultPopup.setMessage(aMessage);

        //キャンセルの有無
        m_ResultPopup.setCansel(true);

        m_ResultPopup.open();
        //キャンセルボタン
        m_ResultPopup.setOnCanselEvent(() => { m_ResultPopup.close(); });
        m_ResultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        //ＯＫボタン
        m_ResultPopup.setOKButtonText(aOKButtonValue, false);

        // For every code except Network, only the OK button is shown. The Network code hides
        // accept and reject and sets no OK handler.
        if (iSuccessType != (int)AppDefine.ResaultType.Network)
        {
            m_ResultPopup._btnAccept.gameObject.SetActive(false);
            m_ResultPopup._btnReject.gameObject.SetActive(false);
            m_ResultPopup._btnOK.gameObject.SetActive(true);
            if (iSuccessType == (int)AppDefine.ResaultType.Failure || iSuccessType == (int)AppDefine.ResaultType.Confirmation)
            {
                m_ResultPopup.setOnOKEvent(
                    () =>
                    {
                        // Builds the contact address from m_Url, adding the user name, OS, app
                        // version, inquiry id and device model as query values. AbsoluteUri gives
                        // the escaped form that OpenURL receives.
                        Uri uri = new Uri(m_Url + "?u=" + new UserDataCtrl().getUser().user_name + "&o=" + SystemInfo.operatingSystem + "&v=" + Application.version + "&i=" + new UserDataCtrl().getUser().inquiry_id + "&d=" + SystemInfo.deviceModel);
                        Application.OpenURL(uri.AbsoluteUri);
                        m_ResultPopup.close();
                    });
            }
            else if (iSuccessType == (int)AppDefine.ResaultType.InitializationFailure)
            {
                if ((AppCtrl.environmentName == "staging") || (AppCtrl.environmentName == "production"))
                {
                    // In staging and production, cancel is hidden so OK is the only way out, and
                    // OK also clears the popup controller's list.
                    m_ResultPopup._btnCansel.gameObject.SetActive(false);
                }
                m_ResultPopup.setOnOKEvent(
                    () =>
                    {
                        m_ResultPopup.close();
                        _popupCtrl.deleteList();
                    });
            }
            else
            {
                m_ResultPopup.setOnOKEvent(() => { m_ResultPopup.close(); });
            }
        }
        else
        {
            m_ResultPopup._btnAccept.gameObject.SetActive(false);
            m_ResultPopup._btnReject.gameObject.SetActive(false);
        }

        // The reload starts here, and m_RedrawAfterPurchase makes finishStoreItemAPI rebuild the
        // buttons once the reload completes.
        if (iSuccessType == (int)AppDefine.ResaultType.Success)
        {
            StartCoroutine(loadData());
            m_RedrawAfterPurchase = true;
        }
    }

    /// <summary>
    /// 現在の保有ゴールドの数量をセットする
    /// </summary>
    public void setPossessionPassingNum()
    {
        TUserVEntity aUserInfo = new UserDataCtrl().getUser();
        // Shows paid plus free gold; for example, money 100 and money_free 50 display 150.
        _txtPossessionPassingNum.text = (aUserInfo.money + aUserInfo.money_free).ToString();
    }

    /// <summary>
    /// StoreItemApiが呼び出された後の処理
    /// </summary>
    private void finishStoreItemAPI(int iAgeType, int iRemainingMoney)
    {
        // The age type comes from the cached user record, not from the iAgeType argument. If it
        // does not parse, TryParse sets 0, which is AgeType.AgeUnconfirmed.
        int.TryParse(new UserDataCtrl().getUser().age_type, out m_AgeType);
        m_RemainingMoney = iRemainingMoney;

        //年齢確認API成功の場合
        if (m_AgeVerifyPopupFlag)
        {
            // Because the dialog closes only when the flag is set, ordinary reloads leave the age
            // dialog alone.
            m_AgeVerifyPopupCtrl.close();
            m_ResAgeVerifyPopup.close();
            m_AgeVerifyPopupFlag = false;
        }

        if (m_RedrawAfterPurchase)
        {
            // The rebuild happens after the reload, so the buttons use the new item data.
            createItemList();
            m_RedrawAfterPurchase = false;
        }
    }

    /// <summary>
    /// 購入失敗時、購入お問い合わせ番号を添えた結果ダイアログを表示し、ストア解凍処理を行う
    /// </summary>
    private void errorStoreContactUs(int iErrorType, string iContactUs, PurchaseEventArgs iArgs)
    {
        // Resets the retry count for the next purchase, shows the failure dialog, lowers the mask
        // and confirms the pending purchase so the transaction is no longer left open.
        m_ApiCounter = 0;
        createResaultPopup(iErrorType, iContactUs, string.Empty);
        m_ResultPopup.open();

        // マスク非表示
        changeMaskActive(false);

        ///ストア解凍処理
        m_StoreController.ConfirmPendingPurchase(iArgs.purchasedProduct);
    }

    /// <summary>
    /// 年齢確認の登録ボタンが押された時に通信
    /// </summary>
    /// <param name="iYear">年齢確認に入力された年月日の値</param>
    private void onAcceptAgeVerify(string iYear, string iMonth)
    {
        //現在の年月を取得
        DateTime dt = DateTime.Now;
        int year = dt.Year;
        // Accepted birth years run from the current year minus 100 up to the current year; an
        // entry 101 years back, for example, fails the check.
        int oldYear = year - 101;
        int month = dt.Month;
        int registrationbYear = Convert.ToInt32(iYear);
        int registrationbMonth = Convert.ToInt32(iMonth);

        //入力した年が現在の年以下101年未満かどうか
        if (registrationbYear <= year && registrationbYear > oldYear)
        {
            // In the current year, a month later than this month is rejected as a future date,
            // while earlier years accept any month.
            if (year == registrationbYear)
            {
                //入力した月が当月より大きい場合かどうか
                if (registrationbMonth > month)
                {
                    //年齢確認エラーを表示
                    createResaultPopup((int)AppDefine.ResaultType.AccreditedFailed, string.Empty, string.Empty);
                }
                else
                {
                    executionAcceptAgeVerify(iYear, iMonth);
                }
            }
            else
            {
                executionAcceptAgeVerify(iYear, iMonth);
            }

        }
        else
        {
            //年齢確認エラーを表示
            createResaultPopup((int)AppDefine.ResaultType.AccreditedFailed, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Saving runs first and reloading starts after it. When the reload finishes, finishStoreItemAPI
    /// sees the flag and closes the age dialog.
    /// </summary>
    private void executionAcceptAgeVerify(string iYear, string iMonth)
    {
        m_AgeVerifyPopupFlag = true;
        StartCoroutine(saveAndReload(iYear, iMonth));
    }

    /// <summary>
    /// Nesting both enumerators makes the reload wait for the save to finish.
    /// </summary>
    private IEnumerator saveAndReload(string iYear, string iMonth)
    {
        yield return saveData(iYear, iMonth);
        yield return loadData();
    }

    //破棄するタイミングで同時に閉じる
    void OnDisable()
    {
        // The web-view dialog is a separate object, so it is destroyed here when this popup is
        // disabled.
        if (m_WebViewPopup != null)
        {
            Destroy(m_WebViewPopup.gameObject);
        }
    }
}
