/*
 * Runs the shop screen. onInitialize loads the user's shop items, then loads the button, bar and
 * popup prefabs and builds the boost item buttons. Clicking a boost item fetches the user's gold
 * and opens a purchase popup whose buttons depend on whether the balance covers the price. A
 * confirmed purchase is saved through ShopItemDataCtrl, whose callback updates the gold, rebuilds
 * the list for some sale types and shows a result popup. Each popup is rebuilt from the shared
 * common prefab, destroying the previous instance, and is parented through the shared PopupCtrl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using VALVINOR;

/// <summary>
/// [Scene] ショップシーン
/// </summary>
public class Sc50Shop : SceneBase {
	#region Variable

	/// <summary>チャージ商品Content</summary>
	[SerializeField]private Transform m_BoostContent;
	/// <summary>ルーム商品Content</summary>
	[SerializeField]private Transform m_RoomContent;

	/// <summary>ルームタブオブジェクト</summary>
	[SerializeField]private GameObject m_RoomTabObject;

	/// <summary>ポップアップCtrl</summary>
	[SerializeField]private PopupCtrl _popupCtrl;

	/// <summary>チャージ商品オブジェクト</summary>
	private List<GameObject> m_BoostButtonPool;
	/// <summary>ルーム商品オブジェクト</summary>
	private List<GameObject> m_RoomButtonPool;

	/// <summary>チャージ商品データ</summary>
	private List<MShopBoostItemVEntity> m_BoostItemDataList;
	/// <summary>ルーム商品データ</summary>
	private List<MShopRoomItemVEntity> m_RoomItemDataList;

	///<summary>購入詳細Ctrl</summary>
	private ShopBuyPopupCtrl m_BuyPopupCtrl;
	///<summary>パック内容Ctrl</summary>
	private PackDetailsCtrl m_PackDetailsCtrll;
	///<summary>会員登録(課金)Ctrl</summary>
	private StorePopupCtrl m_StorePopupCtrl;

	/// <summary>Ctrl-基底オブジェクト</summary>
	private GameObject m_PopupCommonDG;
	/// <summary>Ctrl-購入詳細オブジェクト</summary>
	private GameObject m_BuyDetail;
	/// <summary>Ctrl-パック内容オブジェクト</summary>
	private GameObject m_PackDetail;
	/// <summary>Ctrl-会員登録(課金)オブジェクト</summary>
	private GameObject m_StoreDetail;


	/// <summary>購入Ctrl</summary>
	private CommonDGPopupCtrl m_BuyPopup;
	/// <summary>パック内容Ctrl</summary>
	private CommonDGPopupCtrl m_PackDetailPopup;
	/// <summary>会員登録(課金)Ctrl</summary>
	private CommonDGPopupCtrl m_StorePopup;
	/// <summary>購入後Ctrl</summary>
	private CommonDGPopupCtrl m_ResultPopup;

	/// <summary>追加ボタン</summary>
	private GameObject m_ResBoostButton;
	/// <summary>追加ボタン</summary>
	private GameObject m_ResRoomButton;

	/// <summary>追加パック</summary>
	private GameObject m_BarPack;

	private ShopItemDataCtrl m_ShopItemDataCtrl;
	private int m_UserId;
	/// <summary>
	/// Gold available for purchases: the sum of paid and free gold from loadMoney, later replaced
	/// by the amount the save callback reports.
	/// </summary>
	private int m_UserMoney;
	#endregion

	protected override IEnumerator onInitialize () {
		m_UserId = new UserDataCtrl().getUser().user_id;
		m_ShopItemDataCtrl = ShopItemDataCtrl.Instance;
		_popupCtrl = SceneCtrl.GetInstance()._sharedUI._popupCtrl;
		// Shop data must finish loading before the item lists are read from the data ctrl.
		yield return m_ShopItemDataCtrl.loadAsync(m_UserId);
		m_BoostItemDataList = m_ShopItemDataCtrl.getBoostItemList();
		m_RoomItemDataList = m_ShopItemDataCtrl.getRoomItemList();

		// Each prefab load is awaited in turn, and all assets are assigned only after the last one
		// completes. createBoostItemList needs m_ResBoostButton to be set, so it runs last.
		ResourceRequest aRequestBtnBoost = Resources.LoadAsync<GameObject>(ResourcePath.shop._btnBoost);
		yield return aRequestBtnBoost;
		ResourceRequest aRequestBtnRoom = Resources.LoadAsync<GameObject>(ResourcePath.shop._btnRoom);
		yield return aRequestBtnRoom;
		ResourceRequest aRequestBarPack = Resources.LoadAsync<GameObject>(ResourcePath.shop._barPack);
		yield return aRequestBarPack;

		ResourceRequest aRequestPopupCommondDG = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
		yield return aRequestPopupCommondDG;
		ResourceRequest aRequestBuyDetail = Resources.LoadAsync<GameObject>(ResourcePath.shop._buyDetail);
		yield return aRequestBuyDetail;
		ResourceRequest aRequestPackDetail = Resources.LoadAsync<GameObject>(ResourcePath.shop._packDetail);
		yield return aRequestPackDetail;
		ResourceRequest aRequestStoreDetail = Resources.LoadAsync<GameObject>(ResourcePath.shop._storeDetail);
		yield return aRequestStoreDetail;

		m_ResBoostButton = aRequestBtnBoost.asset as GameObject;
		m_ResRoomButton = aRequestBtnRoom.asset as GameObject;
		m_BarPack = aRequestBarPack.asset as GameObject;
		m_PopupCommonDG = aRequestPopupCommondDG.asset as GameObject;
		m_BuyDetail = aRequestBuyDetail.asset as GameObject;
		m_PackDetail = aRequestPackDetail.asset as GameObject;
		m_StoreDetail = aRequestStoreDetail.asset as GameObject;

		createBoostItemList();
	}

	///<summary>(チャージタブ)ぐでたまコイン・ぐでたまゴールド商品選択時、ユーザぐでたまゴールド取得後　ポップアップの作成</summary>
	public void setMoney(MShopBoostItemVEntity iItemData) {
		// The balance is fetched in a coroutine so the popup opens only after the current gold is
		// known.
		StartCoroutine(loadMoney(iItemData));
	}
	///<summary>ユーザぐでたまゴールド取得後、購入詳細ポップアップを開く</summary>
	private IEnumerator loadMoney(MShopBoostItemVEntity iItemData) {
		// Yielding the iterator runs it as a nested coroutine. Its Current is then read as the
		// user record, so getUserInfoAsync must end by yielding a TUserVEntity.
		IEnumerator aIterator = new UserDataCtrl().getUserInfoAsync(m_UserId);
		yield return aIterator;
		TUserVEntity aUser = aIterator.Current as TUserVEntity;
		// Example: money 100 and money_free 50 give 150, so a gold item priced 150 can be bought
		// and one priced 151 shows the shortage message.
		m_UserMoney = aUser.money + aUser.money_free;
		openBoostItemBuyPopup(iItemData);
	}

	///<summary>「ぐでたまコイン・ぐでたまゴールド購入登録</summary>
	private IEnumerator saveData(int iProductId, int iSaleType) {
		// The product id is sent as a string; saveApiFinishedCoroutine receives the resulting
		// balance and sale type.
		yield return m_ShopItemDataCtrl.saveAsyc(m_UserId, iProductId.ToString(), iSaleType, saveApiFinishedCoroutine); 
	}

	/// <summary> (チャージタブ)ぐでたまコイン・ぐでたまゴールド商品Content</summary>
	private void createBoostItemList() {
		// Buttons from an earlier build are destroyed first so a rebuild does not leave
		// duplicates.
		if(m_BoostButtonPool != null) {
			foreach (GameObject button in m_BoostButtonPool) {
				Destroy(button.gameObject);
			}
			m_BoostButtonPool.Clear();
		}
		foreach(MShopBoostItemVEntity mr in m_BoostItemDataList) {
			GameObject button = getBoostFreeButton();
			ShopBoostButtonCtrl lCtrl = button.GetComponent<ShopBoostButtonCtrl>();
			lCtrl.setData(mr);
			// Copying into a local gives each click listener its own entry rather than sharing the
			// loop variable.
			MShopBoostItemVEntity itemData = mr;
			lCtrl.setOnClickedEvent(() => setMoney(itemData));	//ぐでたまコイン・ぐでたまゴールド商品選択時、ユーザぐでたまゴールド取得後　ポップアップの作成
		}
	}
	/// <summary>(ルームタブ)ルーム商品Content</summary>
	private void createRoomItemList() {
		if(m_RoomButtonPool != null) {
			foreach (GameObject button in m_RoomButtonPool) {
				Destroy(button.gameObject);
			}
			m_RoomButtonPool.Clear();
		}
		foreach(MShopRoomItemVEntity mr in m_RoomItemDataList) {
			GameObject button = getRoomFreeButton();
			ShopRoomButtonCtrl lCtrl = button.GetComponent<ShopRoomButtonCtrl>();
			lCtrl.setData(mr);
		}
	}

	/// <summary>(チャージタブ)ぐでたまコイン・ぐでたまゴールド商品Button</summary>
	private GameObject getBoostFreeButton() {
		if(m_BoostButtonPool == null) {
			m_BoostButtonPool = new List<GameObject>();
		}
		// Each call instantiates a new button and records it in the list so the next rebuild can
		// destroy it.
		GameObject button = Instantiate(m_ResBoostButton) as GameObject;
		// Passing false keeps the prefab's local layout under the content transform instead of
		// preserving its world position.
		button.transform.SetParent(m_BoostContent, false);
		m_BoostButtonPool.Add(button);
		return button;
	}
	/// <summary>(ルームタブ)ルーム商品Button</summary>
	private GameObject getRoomFreeButton() {
		if(m_RoomButtonPool == null) {
			m_RoomButtonPool = new List<GameObject>();
		}
		GameObject button = Instantiate(m_ResRoomButton) as GameObject;
		button.transform.SetParent(m_RoomContent, false);
		m_RoomButtonPool.Add(button);
		return button;
	}

	#region 購入ポップアップ
	/// <summary>「ぐでたまコイン・ぐでたまゴールド購入詳細ポップアップ</summary>
	private void openBoostItemBuyPopup(MShopBoostItemVEntity iEntity) {
		string aTitle = iEntity.product_name;
		string aMessage = string.Empty;
		bool aButton = false;

		// 既存ポップアップがあれば削除する
		if(m_BuyPopup != null) {
			Destroy(m_BuyPopup.gameObject);
		}

		// Only price_type 1 is compared with m_UserMoney; every other value is compared with the
		// coin count from a fresh UserDataCtrl.getUser().
		if(iEntity.price_type == 1) { // price_type 決済手段 (0:課金 1:ゴールド 2:コイン)
			if(iEntity.price_num <= m_UserMoney) {		//所持ぐでたまゴールド不足していない場合
				aMessage = "購入しますか？";
			} else {
				aMessage = "※所持ぐでたまゴールドが\n<color=#ff0000>不足</color>しています。";
				// aButton marks a shortage, which later switches the popup to a single button.
				aButton = true;
			}
		} else {
			if(iEntity.price_num <= new UserDataCtrl().getUser().coin) {	//所持ぐでたまコイン不足していない場合
				aMessage = "購入しますか？";
			} else {
				aMessage = "※所持ぐでたまコインが\n<color=#ff0000>不足</color>しています。";
				aButton = true;
			}
		}
		// The common popup prefab is instantiated and the buy detail prefab is set into it; its
		// ShopBuyPopupCtrl receives the entity and the chosen message.
		m_BuyPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
		m_BuyPopup.name = "BuyDetail";
		m_BuyPopup.setPrefab(m_BuyDetail);
		GameObject lObj = m_BuyPopup.getPrefab();
		m_BuyPopupCtrl = lObj.GetComponent<ShopBuyPopupCtrl>();
		m_BuyPopupCtrl.setBoostData(iEntity, aMessage);
		// The description button opens the pack detail popup for this same entity.
		m_BuyPopupCtrl._btnItemDescription.onClick.AddListener(() => openBoostItemDescriptionPopup(iEntity));

		_popupCtrl.setParent(m_BuyPopup.transform);
		m_BuyPopup.setTitle(aTitle);
		m_BuyPopup.setPanel(new Vector2(-160f, 1300f));
		m_BuyPopup.setMessage(new Vector2(0f, 30f), new Vector2(-80f, -320f));
		m_BuyPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		// The layout is set again below, once the shortage case is known.
		m_BuyPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_BuyPopup.setMessageType(PopupBase.MessageType.Simple);
		m_BuyPopup.setMessageArea(false);
		m_BuyPopup.setMessageTxt(false);
		m_BuyPopup.setCansel(true);
		m_BuyPopup.setOnCanselEvent(() => { m_BuyPopup.close(); });

		// ポップアップ内容
		if(aButton == false) {
			m_BuyPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
			m_BuyPopup.setAcceptButtonText("購入", false);
			m_BuyPopup.setOnAcceptEvent(() => BuyBoostItem(iEntity));
			m_BuyPopup.setRejectButtonText("キャンセル", false);
			m_BuyPopup.setOnRejectEvent(() => { m_BuyPopup.close();});
		} else {
			m_BuyPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
			if(iEntity.price_type == 1) {	// price_type 決済手段 (0:課金 1:ゴールド 2:コイン)
				m_BuyPopup.setOKButtonText("ぐでたまゴールド購入", false);
				m_BuyPopup.setOnOKEvent(() => {
					// The store popup is rebuilt before opening, replacing any earlier instance.
					OnStorePopup();
					m_StorePopup.open();
				});
			} else {
				m_BuyPopup.setOKButtonText("OK", false);
				m_BuyPopup.setOnOKEvent(() => { m_BuyPopup.close();});
			}
		}
		m_BuyPopup.open();
	}

	///<summary>ランダム商品のときの商品内容のポップアップ</summary>
	private void openBoostItemDescriptionPopup(MShopBoostItemVEntity iEntity) {
		if(m_PackDetailPopup != null) {
			Destroy(m_PackDetailPopup.gameObject);
		}
		// Each line of detail_item_list becomes one bar. For example, "A\nB" yields two bars with
		// the texts "A" and "B", and a trailing newline yields an extra empty bar.
		string[] aSplitWord = iEntity.detail_item_list.Split('\n');

		m_PackDetailPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
		m_PackDetailPopup.name = "PackDetail";
		m_PackDetailPopup.setPrefab(m_PackDetail);
		GameObject lObj = m_PackDetailPopup.getPrefab();
		m_PackDetailsCtrll = lObj.GetComponent<PackDetailsCtrl>();

		for(int i = 0; i < aSplitWord.Length; i++) {
			GameObject lDetailsBar = Instantiate(m_BarPack) as GameObject;
			// The line text is appended to the bar's name and also written into its child Text
			// named "Tescriptiontion".
			lDetailsBar.name = lDetailsBar.name + aSplitWord[i];
			lDetailsBar.transform.SetParent(m_PackDetailsCtrll._objectContent.transform);
			lDetailsBar.gameObject.transform.Find("Tescriptiontion").GetComponent<Text>().text = aSplitWord[i];
		}

		_popupCtrl.setParent(m_PackDetailPopup.transform);
		m_PackDetailPopup.setTitle("商品詳細");
		m_PackDetailPopup.setPanel(new Vector2(-160f, 1100f));
		m_PackDetailPopup.setMessage(new Vector2(0f, 30f), new Vector2(-80f, -320f));
		m_PackDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		m_PackDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
		m_PackDetailPopup.setMessageType(PopupBase.MessageType.Simple);
		m_PackDetailPopup.setMessageArea(false);
		m_PackDetailPopup.setMessageTxt(false);
		m_PackDetailPopup.setCansel(true);
		m_PackDetailPopup.setOnCanselEvent(() => { m_PackDetailPopup.close();});
		m_PackDetailPopup.open();
	}

	#endregion

	#region 会員登録ポップアップ
	/// <summary>「ぐでたまゴールド」と表示されている箇所をタップ</summary>
	public void onClickOnStore() {
		OnStorePopup();
		m_StorePopup.open();
	}

	///<summary>会員登録(課金)ポップアップ</summary>
	private void OnStorePopup() {
		// The store popup is rebuilt on every opening, so m_StorePopupCtrl always refers to the
		// current inner controller.
		string aTitle = "ぐでたまゴールド購入";

		// 既存ポップアップがあれば削除する
		if(m_StorePopup != null) {
			Destroy(m_StorePopup.gameObject);
		}
		m_StorePopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
		m_StorePopup.name = "StoreDetail";
		m_StorePopup.setPrefab(m_StoreDetail);
		GameObject lObj = m_StorePopup.getPrefab();
		m_StorePopupCtrl = lObj.GetComponent<StorePopupCtrl>();
		m_StorePopupCtrl.open();

		_popupCtrl.setParent(m_StorePopup.transform);
		m_StorePopup.setTitle(aTitle);
		m_StorePopup.setPanel(new Vector2(-160f, 1400f));
		m_StorePopup.setMessage(new Vector2(0f, 30f), new Vector2(-80f, -320f));
		m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_StorePopup.setMessageType(PopupBase.MessageType.Simple);
		m_StorePopup.setMessageArea(false);
		m_StorePopup.setMessageTxt(false);
		m_StorePopup.setCansel(true);
		m_StorePopup.setOnCanselEvent(() => { m_StorePopup.close();});

		// ポップアップ内容
		m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
		m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記", true);
		m_StorePopup.setOnAcceptEvent(() => {
			// The click wall is shown before the web-view data loads, and finishWebViewAPI then
			// builds the web view. The accept button uses URL index 0 and the reject button uses
			// index 1.
			SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
			StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(m_UserId, WebViewDataCtrl.Instance.getUrl(0), 0, false, finishWebViewAPI));	//特定商取引法に基づく表記ボタンを押した場合呼ばれるメソッドにはWebViewDataCtrlを読み込ませ挟む
		});	//特定商取引法に基づく表記ボタンを押した場合
		//サウンドを変更
		m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>()._seName = ResourcePath.audio._se._buttonOK;
		m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);
		m_StorePopup.setOnRejectEvent(() => {
			SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
			StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(m_UserId, WebViewDataCtrl.Instance.getUrl(1), 1, false, finishWebViewAPI));	//※資金決済法に基づく表記ボタンを押した場合呼ばれるメソッドにはWebViewDataCtrlを読み込ませ挟む
		});	//資金決済法に基づく表記ボタンを押した場合
		// The inner StorePopupCtrl is opened first and its component disabled once the outer popup
		// is configured.
		m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;

	}
	#endregion

	///<summary>アイテム購入ポップアップ</summary>
	private void createResaultPopup() {
		string aTitle = "アイテム購入";
		string aMessage = "アイテムを購入しました。";

		// 既存ポップアップがあれば削除する
		if(m_ResultPopup != null) {
			Destroy(m_ResultPopup.gameObject);
		}

		m_ResultPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
		m_ResultPopup.name = "ItemBuyDetailParent";
		// The result popup has no inner prefab and shows only a message with an OK button; both OK
		// and cancel close it.
		m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
		
		_popupCtrl.setParent(m_ResultPopup.transform);
		m_ResultPopup.setTitle(aTitle);
		m_ResultPopup.setPanel(new Vector2(-160f, 700f));
		m_ResultPopup.setMessage(new Vector2(0f, 30f), new Vector2(-80f, -320f));
		m_ResultPopup.setMessageTxt(true);
		m_ResultPopup.setMessage(aMessage);
		m_ResultPopup.setCansel(true);
		m_ResultPopup.setOnCanselEvent(() => { m_ResultPopup.close();});
		m_ResultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_ResultPopup.setOKButtonText("OK", false);
		m_ResultPopup.setOnOKEvent(() => { m_ResultPopup.close();});
	}

	public void saveApiFinishedCoroutine(int iMyMoney, int iSaleType) {
		m_UserMoney = iMyMoney;
		if(iSaleType == 3 || iSaleType == 4) {	//購入した商品が「ぐでたまコイン」と「ぐでたまゴールド」だった場合
			// The boost data is fetched again from the data ctrl, and all boost buttons are
			// rebuilt from it.
			m_BoostItemDataList.Clear();
			m_BoostItemDataList = m_ShopItemDataCtrl.getBoostItemList();
			createBoostItemList();
		}
		createResaultPopup();	//アイテム購入ポップアップ作成
		// The result popup is built closed, so it is opened here.
		m_ResultPopup.open();
	}

	///<summary>WebViewDataCtrlへのデータ取得時に呼ばれているため、Web画面取得後処理</summary>
	private void finishWebViewAPI(string iUrl, int iWebType, bool iViewFlag) {
		// The web view popup gets openStorePopup as its callback, which rebuilds and opens the
		// store popup.
		m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, openStorePopup);
	}
	///<summary>会員登録(課金)ポップアップ</summary>
	public void openStorePopup() {
		OnStorePopup();
		m_StorePopup.open();
	}

	///<summary>「ぐでたまコイン・ぐでたまゴールド購入詳細ポップアップ」→ぐでたまコイン・ぐでたまゴールド購入」を押したとき</summary>
	private void BuyBoostItem(MShopBoostItemVEntity iEntity) {
		// The sale type travels with the request so the callback can decide whether to rebuild the
		// boost list.
		StartCoroutine(saveData(iEntity.product_id, iEntity.sale_type));		//「ぐでたまコイン・ぐでたまゴールド購入登録」呼び出し
	}

	///<summary>(ルームタブ)ルーム商品購入時</summary>
	private void BuyRoomItem(MShopRoomItemVEntity iEntity) {
		// Logs the purchase and closes the buy detail controller; no data is saved in this method.
		Debug.Log(iEntity.product_name + "を購入");
		m_BuyPopupCtrl.close();
	}
}
