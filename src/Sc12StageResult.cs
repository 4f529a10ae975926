/*
 * Drives the stage result screen: on entry it loads user and stage data, works out whether
 * finishing the stage unlocks a map or an area, and then plays the result sequence of score
 * digits, stars, bonus and coin digits, reward panels and a possible interstitial ad. The two
 * buttons stay disabled while a result is being shown and are enabled only when
 * resultAnimationAsync ends. Retry opens the boost selection panel, which can lead to a purchase
 * popup, the gold store, a confirmation dialog or the AP buy panel before tryChangeToStageAsync
 * spends AP and loads the stage scene. Back goes to map or stage selection, depending on the
 * unlock flag set during initialization. Most popups are built by instantiating the m_ResPopup
 * shell and filling it with one of the prefabs that loadResourcesAsync loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using AssetBundles;
using VALVINOR;
using BR.Easing;
using VALVINOR.SoundManagement;

public class Sc12StageResult : SceneBase {

	[SerializeField]
	private Text m_StageName;
	[SerializeField]
	private Image[] m_Stars;
	[SerializeField]
	private Animator[] m_StarAnimators;
	[SerializeField]
	private Text[] m_Scores;
	[SerializeField]
	private Text[] m_Bonuses;
	[SerializeField]
	private Text m_Bonus;
	[SerializeField]
	private Text[] m_Coins;
	[SerializeField]
	private Text m_Coin;
	[SerializeField]
	private UITreasureCtrl m_Treasure;
	[SerializeField]
	private Button m_BtnToSelectStage;
	[SerializeField]
	private Button m_BtnRetry;
	[SerializeField]
	private RectTransform m_GtamaRoot;
	[SerializeField]
	private GameObject m_ResStarParticle;
	[Header("Debugs")]
	[SerializeField]
	private bool m_UseDummyResult;

	// Product List
	private List<MShopBoostItemVEntity> m_Products;
	// Resources.
	private GameObject m_GTama;
	/// <summary>
	/// These prefab handles stay null until loadResourcesAsync finishes, so every popup method
	/// depends on onInitialize having run first.
	/// </summary>
	private GameObject m_ResPopup;
	private GameObject m_ResSelectBoostPanel;
	private GameObject m_ResResultPanel;
	private GameObject m_ResGetTreasurePanel;
	private GameObject m_ResResultIncentivePanel;
	private GameObject m_StoreDetail;
	private GameObject m_ResBuyAPPanel;
	private GameObject m_BuyDetail;
	private GameObject m_ResWarningOverCapacityPanel;
	/// <summary>
	/// The store popup and its controller are replaced on every OnStorePopup call, and the web view
	/// callbacks use whichever one was built last.
	/// </summary>
	private CommonDGPopupCtrl m_StorePopup = null;
	private StorePopupCtrl m_StorePopupCtrl = null;
	private GameObject m_MovieDetail;
	private MovieDetailCtrl m_MovieDetailCtrl;
	private CommonDGPopupCtrl m_MovieDetailPopup;
	private CommonDGPopupCtrl m_MovieInterstitialPopup;

	/// <summary>
	/// Assigned near the end of onInitialize and used later by getAdsIncentiveData.
	/// </summary>
	private AdsIncentiveDataCtrl m_adsIncentiveDataCtrl;

	/// <summary>
	/// デバッグ時に使用するダミー結果を作成します。
	/// </summary>
	private void createDummyResult() {
		// Fills StageInfo with random data so the screen can run without a real stage. Awake calls
		// this only when the debug flag is on and no result exists.
		StageInfo._score = UnityEngine.Random.Range(0, 999999);
		// 仮の素材データを生成。
		List<TUserIngredientsVEntity> iIngredients = new List<TUserIngredientsVEntity>();
		// Random.Range is called again on every loop check, so the count of dummy ingredients is
		// not fixed by a single draw. Codes are numbered from IGD001 upward.
		for (int i = 0; i < UnityEngine.Random.Range(5, 8); i++) {
			TUserIngredientsVEntity ingredient = ScriptableObject.CreateInstance<TUserIngredientsVEntity>();
			ingredient.ingredient_cd
				= string.Format("IGD{0:000}", (i + 1));
			ingredient.ingredient_num = UnityEngine.Random.Range(0, 11);
			ingredient.ingredient_name = ingredient.ingredient_cd;
			iIngredients.Add(ingredient);
		}
		// 仮のインセンティブデータを生成。
		List<TUserIncentiveVEntity> iIncentives = new List<TUserIncentiveVEntity>();
		TUserIncentiveVEntity incentive = ScriptableObject.CreateInstance<TUserIncentiveVEntity>();
		incentive.incentive_cd = "BST001";
		incentive.incentive_name = "Dummy001";
		incentive.incentive_num = 1;
		iIncentives.Add(incentive);
		incentive = ScriptableObject.CreateInstance<TUserIncentiveVEntity>();
		incentive.incentive_cd = "BST002";
		incentive.incentive_name = "Dummy002";
		incentive.incentive_num = 1;
		iIncentives.Add(incentive);
		incentive = ScriptableObject.CreateInstance<TUserIncentiveVEntity>();
		incentive.incentive_cd = "BST003";
		incentive.incentive_name = "Dummy003";
		incentive.incentive_num = 1;
		iIncentives.Add(incentive);
		// 結果を生成。
		MStageVEntity stage = ScriptableObject.CreateInstance<MStageVEntity>();
		stage.stage_score1 = 100;
		stage.stage_score2 = 101;
		stage.stage_score3 = 102;
		// The treasure code is built as "TB" plus a three-digit grade from 1 to 3, for example
		// "TB002". This matches the Substring(2, 3) parse used later.
		StageInfo._stageResultData = new StageResultData(
			stage,
			3,
			UnityEngine.Random.Range(0, 99999999),
			UnityEngine.Random.Range(0, 9999),
			string.Format("TB{0:000}", UnityEngine.Random.Range(1, 4)),
			new UserDataCtrl().getUser(),
			"0",
			new Dictionary<string, int>() {
				{ "GB001", UnityEngine.Random.Range(0, 3) },
				{ "GB002", UnityEngine.Random.Range(0, 66) },
				{ "GB003", UnityEngine.Random.Range(0, 99) }
			},
			iIngredients,
			iIncentives
		);
	}

	/// <summary>
	/// Runs after the base initialization and before the result sequence. User and stage data must
	/// be loaded before the unlock checks below query SelectStageDataCtrl, and resources must be
	/// loaded before m_GTama is touched.
	/// </summary>
	protected override IEnumerator onInitialize () {
		yield return base.onInitialize();
		SingletonMonoBehaviour<SceneCtrl>.GetInstance()._isFirst = false;

		yield return new SelectStageDataCtrl().loadUserDataAsyc();
		yield return new SelectStageDataCtrl().loadStageDataAsync(StageInfo._isEventMap);

		yield return loadResourcesAsync();

		// ぐでたまをオフで配置しておく。
		m_GTama.SetActive(false);

		// ブーストデータを初期化。
		m_Products = ShopItemDataCtrl.Instance.getBoostItemList();

		// The unlock checks run only when there is a result and neither flag is already set, so an
		// earlier unlock is never recomputed.
		if (!StageInfo._hasReleasedArea && !StageInfo._hasReleasedMap && StageInfo._stageResultData != null) {
			// 解放判定
			if (StageInfo._stageResultData._releaseType.Equals("2")) {
				// ステージクリア条件：ミッションクリア&ステージ解放タイプ：全クリアだった場合

				List<MMapVEntity> iMapList = new SelectStageDataCtrl().getSelectableMapList();

				// If the map holding the cleared area is not the highest selectable map id, a map
				// is unlocked; otherwise it is the last map and only an area is unlocked.
				if (new SelectStageDataCtrl().getAreaMap(StageInfo._stage.area_id).map_id != iMapList.Max(arg => arg.map_id)) {
					// マップを解放
					StageInfo._hasReleasedMap = true;
				} else {
					// エリアを解放
					StageInfo._hasReleasedArea = true;
				}

			} else if (StageInfo._isEventMap && !PlayerPrefs.HasKey("CLEARED:" + StageInfo._mapId)) {	// モーダルが出ていないか
				// For an event map without the CLEARED flag, the area counts as complete when its
				// earned stars reach three per stage.
				List<TUserStageVEntity> iUserStages = new SelectStageDataCtrl().getUserStageList(StageInfo._stageResultData._stage.area_id);
				IEnumerable<MStageVEntity> iMapStages = new SelectStageDataCtrl().getMapStageList(StageInfo._mapId).Where(arg => arg.area_id == StageInfo._stageResultData._stage.area_id);

				// 選択エリアの獲得スター数
				int iTotalAreaScore = iUserStages.Sum(arg => arg.clear_star_num);
				// 選択エリアの全スター数
				int iMaxAreaScore = iMapStages.Count() * 3;

				// Worked example: an area with 4 stages needs 12 stars, and a total of 11 leaves
				// the flags unchanged. Saving the PlayerPrefs key keeps this check from firing
				// again for the same map.
				if (iTotalAreaScore >= iMaxAreaScore) {
					// 全ステージクリア
					PlayerPrefs.SetInt("CLEARED:" + StageInfo._mapId, 1);
					// エリア解放
					StageInfo._hasReleasedArea = true;
				}
			}
		}

		// 結果が解放タイプ(stage_release_type)：2の場合、解放タイプを上書き
		StageInfo._hasReleasedArea = StageInfo._hasReleasedArea
		                          || (!StageInfo._hasReleasedMap && StageInfo._stageResultData != null && StageInfo._stageResultData._releaseType.Equals("2"));

		m_BtnRetry.onClick.AddListener(() =>
		{
			retryStage();
		});
		m_BtnToSelectStage.onClick.AddListener(() =>
		{
			StartCoroutine(tryBackAsync());
		});

		// With a result present, both buttons start disabled and resultAnimationAsync enables them
		// at its end. Without a result they are usable at once.
		m_BtnRetry.interactable = (StageInfo._stageResultData == null);
		m_BtnToSelectStage.interactable = (StageInfo._stageResultData == null);

		SingletonMonoBehaviour<SoundManager>.GetInstance().playJingle(ResourcePath.audio._jingle._resultStage);


		// m_GTama was parented while inactive during loading and is shown only now.
		m_GTama.SetActive(true);

		if(StageInfo._stageResultData != null) {
			StartCoroutine(resultAnimationAsync());
		}

		//広告
		m_adsIncentiveDataCtrl = AdsIncentiveDataCtrl.Instance;

		// フッタを表示する。
		SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI.setEnable(true);
	}

	/// <summary>
	/// Disables both buttons first so a second tap cannot start another scene change. If the
	/// expired-event popup is shown, the coroutine stops and the buttons stay disabled.
	/// </summary>
	private IEnumerator tryBackAsync() {
		m_BtnRetry.interactable = false;
		m_BtnToSelectStage.interactable = false;

		bool wasExpiredEvent = false;
		yield return new ExpiredEventStageCtrl().tryOpen(arg0 => {
			wasExpiredEvent = arg0;
		});
		if (wasExpiredEvent) {
			yield break;
		}

		// _hasReleasedMap, set in onInitialize, decides whether the player returns to map
		// selection or to stage selection.
		if (StageInfo._hasReleasedMap) {
			SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc14SelectMap")._index);
		} else {
			SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc10SelectStage")._index);
		}
	}

	protected override void Awake () {
		base.Awake();

		// The dummy result is created here so that the stage name and the later animation have
		// data to read.
		if (StageInfo._stageResultData == null && m_UseDummyResult) {
			createDummyResult();
		}

		// With no result data the stage name falls back to "Unknown".
		MStageVEntity iStage = (StageInfo._stageResultData != null) ? StageInfo._stageResultData._stage : null;
		if (iStage != null) {
			m_StageName.text = iStage.stage_name;
		} else {
			m_StageName.text = "Unknown";
		}

		// Clears the digit texts so nothing is visible until the count-up coroutines fill them in.
		resetScores();
		resetCoins();
		resetBonuses();
	}

	/// <summary>
	/// Loads each prefab one at a time, waiting for each request before the next, and stores the
	/// asset cast to GameObject.
	/// </summary>
	private IEnumerator loadResourcesAsync() {
		ResourceRequest request;
		AssetBundleLoadAssetOperation assetBundleRequest;

		request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
		yield return request;
		m_ResPopup = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.selectStage._selectBoostPanel);
		yield return request;
		m_ResSelectBoostPanel = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.stageResult._resultPanel);
		yield return request;
		m_ResResultPanel = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.stageResult._getTreasurePanel);
		yield return request;
		m_ResGetTreasurePanel = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.stageResult._resultIncentivePanel);
		yield return request;
		m_ResResultIncentivePanel = request.asset as GameObject;


		request = Resources.LoadAsync<GameObject>(ResourcePath.shop._storeDetail);
		yield return request;
		m_StoreDetail = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.selectStage._buyAPPanel);
		yield return request;
		m_ResBuyAPPanel = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.shop._buyDetail);
		yield return request;
		m_BuyDetail = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.selectStage._warningOverCapacityPanel);
		yield return request;
		m_ResWarningOverCapacityPanel = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.home._movieDetail);
		yield return request;
		m_MovieDetail = request.asset as GameObject;

		// m_GTama comes from an asset bundle and is instantiated here rather than kept as a
		// prefab. SetParent with false keeps its local layout relative to m_GtamaRoot.
		assetBundleRequest = AssetBundleManager.LoadAssetAsync<GameObject>(ResourcePath.stageResult._gtamaResult);
		yield return assetBundleRequest;
		m_GTama = Instantiate(assetBundleRequest.GetAsset<GameObject>()) as GameObject;
		m_GTama.transform.SetParent(m_GtamaRoot, false);
	}

	/// <summary>
	/// Returns false as soon as any selected boost matches the stage limit type: RecoverLife on a
	/// type "1" stage, or AddTime on a type "2" stage. An empty array returns true. A false result
	/// makes the start button show a confirmation dialog first.
	/// </summary>
	private bool hasInteractiveBoost(MStageVEntity iStage, TUserItemBoostVEntity[] iBoosts) {
		string iStageType = iStage.stage_limit_type;
		for (int i = 0; i < iBoosts.Length; i++) {
			BoostType iBoostType = (BoostType)int.Parse(iBoosts[i].boost_type);
			if (iStageType.Equals("1") && iBoostType == BoostType.RecoverLife) {
				return false;
			}
			if (iStageType.Equals("2") && iBoostType == BoostType.AddTime) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// When the ingredient count has reached the item box limit, a warning replaces the boost
	/// panel. For example, 50 items with a limit of 50 shows the warning.
	/// </summary>
	private void retryStage() {
		// プレイヤーゴールドアイテム所持数が制限数を超えている場合
		TUserVEntity iUser = new UserDataCtrl().getUser();
		if (iUser.ingredient_num >= iUser.item_box_limit_num) {
			openWarningOverCapacityPanel();
		} else {
			openSelectBoostPanel();
		}
	}

	private void openWarningOverCapacityPanel() {
		CommonDGPopupCtrl iPanel = WarningOverCapacityPanelCtrl.createInstance(m_ResPopup, m_ResWarningOverCapacityPanel);
		iPanel.open();
	}

	/// <summary>
	/// The movie reward is offered only when the stage uses AP, a reward movie is ready, AP is 0 or
	/// less, combined money is at most 20, and a 20% random roll passes. Because of
	/// short-circuiting, the roll happens only when all the other conditions hold.
	/// </summary>
	private void openSelectBoostPanel() {
		bool hasReward;
		TUserVEntity iUser = new UserDataCtrl().getUser();

		if (!StageInfo._stage.use_ap_type.Equals("0")
			&& SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._footerCtrl.isPreparedMovieReward()
			&& iUser.ap <= 0 && iUser.money + iUser.money_free <= 20
			&& UnityEngine.Random.value <= 0.20f) {
			hasReward = true;
		} else {
			hasReward = false;
		}

		// Start handler: if a selected boost has no effect, the confirmation path is used and the
		// panel stays active. Otherwise the panel is hidden before AP handling, and
		// tryChangeToStageAsync shows it again if AP consumption fails.
		UnityAction<CommonDGPopupCtrl, SelectBoostPanelCtrl> iStartEvent = (arg0, arg1) => {
			if (!hasInteractiveBoost(StageInfo._stage, arg1.getSelectedBoosts())) {
				openConfirmPanel(arg1, StageInfo._stage.stage_id, hasReward, arg1.getSelectedBoosts());
			} else {
				arg1.setActive(false);
				StartCoroutine(tryChangeToStageAsync(arg1, StageInfo._stage.stage_id, hasReward, arg1.getSelectedBoosts()));
			}
		};

		// The panel shows the stage and star count from the current result together with the
		// user's boost list. Buying a boost goes through openBuyBoostPanel, and closing simply
		// closes the popup.
		CommonDGPopupCtrl panel = SelectBoostPanelCtrl.createInstance(
			m_ResPopup, m_ResSelectBoostPanel,
			StageInfo._stageResultData._stage, new SelectStageDataCtrl().getUserBoostList(), StageInfo._stageResultData._stageStarNum,
			hasReward,
			(arg0, arg1) => {
				openBuyBoostPanel(arg0, arg1);
			},
			iStartEvent,
			(arg0, arg1) => {
				arg0.close();
			}
		);
		panel.getPrefab().GetComponent<SelectBoostPanelCtrl>().setActive(true);
		panel.open();
	}

	/// <summary>
	/// Looks up the product by id in m_Products, which onInitialize loaded. Affordability compares
	/// the price with money plus money_free. For example, a price of 30 against 10 plus 25 (35)
	/// allows the purchase.
	/// </summary>
	private void openBuyBoostPanel(int iProductId, SelectBoostPanelCtrl iBoostPanel) {
		MShopBoostItemVEntity iBoostItem = m_Products.Where(arg => arg.product_id == iProductId).FirstOrDefault();

		TUserVEntity iUser = new UserDataCtrl().getUser();
		string iMessage = string.Empty;

		bool isShortage = false;
		int iMyMoney = iUser.money + iUser.money_free;
		if (iBoostItem.price_num <= iMyMoney) {
			iMessage = "購入しますか？";
		} else {
			iMessage = "※所持ぐでたまゴールドが\n<color=#ff0000>不足</color>しています。";
			isShortage = true;
		}

		CommonDGPopupCtrl popup = (GameObject.Instantiate(m_ResPopup) as GameObject).GetComponent<CommonDGPopupCtrl>();
		popup.name = "BuyDetail";
		popup.setPrefab(m_BuyDetail);

		GameObject prefab = popup.getPrefab();
		ShopBuyPopupCtrl iBuyPopupCtrl = prefab.GetComponent<ShopBuyPopupCtrl>();
		iBuyPopupCtrl.setBoostData(iBoostItem, iMessage);
		iBuyPopupCtrl._btnItemDescription.gameObject.SetActive(false);

		popup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl.setParent(popup.transform);

		popup.setTitle(iBoostItem.product_name);
		popup.setPanel(new Vector2(-160f, 1300f));
		popup.setMessage(new Vector2(0, 30), new Vector2(-80f, -320f));
		popup.setMessageTxt(false);

		popup.setCansel(true);
		popup.setOnCanselEvent(() => {
			popup.close();
		});

		// When the player can afford it, Accept marks the boost on the selection panel, starts the
		// save coroutine and closes the popup. When they cannot, the single button closes this
		// popup and opens the gold store.
		if (!isShortage) {
			popup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
			popup.setAcceptButtonText("購入", false);
			popup.setOnAcceptEvent(() => {
				iBoostPanel.updateBoost(iProductId);
				BuyBoostItem(iBoostItem);
				popup.close();
			});
			popup.setRejectButtonText("キャンセル", false);
			popup.setOnRejectEvent(() => {
				popup.close();
			});
		} else {
			popup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
			popup.setOKButtonText("ぐでたまゴールド購入", false);
			popup.setOnOKEvent(() => {
				OnStorePopup();
				popup.close();
			});
		}

		SingletonMonoBehaviour<SoundManager>.GetInstance().playSE(ResourcePath.audio._se._buttonOK);
		popup.open();
	}

	/// <summary>
	/// Builds a two-button confirmation on the shared popup parent. Accept starts the stage change
	/// and destroys the popup directly. Reject closes it, and the closed event destroys it.
	/// </summary>
	private void openConfirmPanel(SelectBoostPanelCtrl iPanel, int iStageId, bool iHasReward, TUserItemBoostVEntity[] iBoosts) {
		PopupCtrl iPopup = SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
		Transform iPopupTransform = UnityEngine.Object.Instantiate(m_ResPopup).transform;
		CommonDGPopupCtrl iPopupCtrl = iPopupTransform.GetComponent<CommonDGPopupCtrl>();
		iPopup.setParent(iPopupTransform);
		iPopupCtrl._panelSize = new Vector2(-120f, 800f);
		iPopupCtrl.setTitle("確認");
		iPopupCtrl.setMessage("効果がないアイテムが\nセットされていますが\nそのままスタートしても\nよろしいですか？");
		iPopupCtrl.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
		iPopupCtrl.setAcceptButtonText("けってい", false);
		iPopupCtrl.setRejectButtonText("キャンセル", false);
		iPopupCtrl.setOnAcceptEvent(() => {
			StartCoroutine(tryChangeToStageAsync(iPanel, iStageId, iHasReward, iBoosts));
			UnityEngine.Object.Destroy(iPopupCtrl.gameObject);
		});
		iPopupCtrl.setOnRejectEvent(() => {
			iPopupCtrl.close();
		});
		iPopupCtrl.setOnClosedEvent(() => {
			UnityEngine.Object.Destroy(iPopupCtrl.gameObject);
		});
		iPopupCtrl.open();
	}

	/// <summary>
	/// Shows the reward panel and waits frame by frame until its closed event has fired. The
	/// ingredient list is turned into a dictionary keyed by ingredient_cd, so a duplicate code
	/// makes ToDictionary throw.
	/// </summary>
	private IEnumerator openResultPanelAsync() {
		bool hasClosed = false;
		UnityAction<CommonDGPopupCtrl> onOKEvent = (arg) => {
			arg.close();
		};
		UnityAction<CommonDGPopupCtrl> onClosedEvent = (arg) => {
			hasClosed = true;
			UnityEngine.Object.Destroy(arg.gameObject);
		};

		SingletonMonoBehaviour<SoundManager>.GetInstance().playSE(ResourcePath.audio._se._getResultReward);

		ResultPanelCtrl.createInstance(
			m_ResPopup,
			m_ResResultPanel,
			StageInfo._stageResultData._gunnyBags,
			StageInfo._stageResultData._ingredients.ToDictionary(arg => arg.ingredient_cd, arg => arg.ingredient_num),
			onOKEvent,
			onClosedEvent
		).open();

		while (!hasClosed) {
			yield return 0;
		}
	}

	private void openBuyAPPanel() {
		CommonDGPopupCtrl iPanel = BuyAPPanelCtrl.createInstance(m_ResPopup, m_ResBuyAPPanel, OnStorePopup);
		iPanel.open();
	}

	/// <summary>
	/// Stops early if an expired-event popup appeared. A movie reward plays the ad and skips AP
	/// spending, and free AP mode plays the AP effect without consuming any.
	/// </summary>
	private IEnumerator tryChangeToStageAsync(SelectBoostPanelCtrl iPanel, int iStageId, bool iHasReward, TUserItemBoostVEntity[] iBoostIds) {
		bool wasExpiredEvent = false;
		yield return new ExpiredEventStageCtrl().tryOpen(arg0 => {
			wasExpiredEvent = arg0;
		});

		if (wasExpiredEvent) {
			yield break;
		}

		if (iHasReward) {
			// 報酬プレゼントの場合はAP消費に関する処理を挟まない
			SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(
				new AdsIncentiveDataCtrl().setAdsIncentive("GameReStart", null)
			);
			yield return SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._footerCtrl.playMovieRewardAsync(null);
		}

		if (AppCtrl.freeAP) {
			yield return iPanel.useAPEffectAsync();
			StartCoroutine(changeToStageAsync(iStageId, iBoostIds));
		} else {
			// A use_ap_type of "0" or a granted reward means the stage starts without a consumeAP
			// call.
			if (StageInfo._stage.use_ap_type.Equals("0") || iHasReward) {
				// 消費APが0 又はリワードプレゼントを利用 の場合
				StartCoroutine(changeToStageAsync(iStageId, iBoostIds));
			} else {
				bool hasError = false;
				yield return new UserDataCtrl().consumeAPAsync(() => {
					hasError = true;
				});

				// If AP consumption fails, the AP buy panel opens and the boost panel is shown
				// again so the player can retry.
				if (hasError) {
					Debug.Log("has returned error!".ColorString(Color.red));
					openBuyAPPanel();
					iPanel.setActive(true);
				} else {
					yield return iPanel.useAPEffectAsync();
					StartCoroutine(changeToStageAsync(iStageId, iBoostIds));
				}
			}
		}
	}

	/// <summary>
	/// Clears the pending popup list and shows loading before the selected boost codes are saved.
	/// The stage id is set only after the save, and then the stage scene is loaded.
	/// </summary>
	private IEnumerator changeToStageAsync(int iStageId, TUserItemBoostVEntity[] iBoostIDs) {
		SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl.deleteList();
		SingletonMonoBehaviour<SceneCtrl>.GetInstance().startLoading();
		yield return new SelectStageDataCtrl().updateSelectedBoostAsync(iBoostIDs.Select(arg => arg.item_cd).ToArray());
		StageInfo._stageId = iStageId;
		SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc11Stage")._index);
	}

	private void BuyBoostItem(MShopBoostItemVEntity iEntity) {
		StartCoroutine(saveData(iEntity.product_id, iEntity.sale_type));
	}

	/// <summary>
	/// The save finishes through saveApiFinishedCoroutine, which has an empty body here.
	/// </summary>
	private IEnumerator saveData(int iProductId, int iSaleType) {
		yield return ShopItemDataCtrl.Instance.saveAsyc(new UserDataCtrl().getUser().user_id, iProductId.ToString(), iSaleType, saveApiFinishedCoroutine);
	}

	public void saveApiFinishedCoroutine(int iMyMoney, int iSaleType) {
	}

	/// <summary>
	/// ゴールドストア表示
	/// </summary>
	public void OnStorePopup() {
		// Builds a fresh store popup on every call and keeps it in the fields. Its two buttons
		// block input with the click wall and load web view page 0 or 1, and the result reaches
		// finishWebViewAPI.
		string iTitle = "ぐでたまゴールド購入";
		m_StorePopup = (GameObject.Instantiate(m_ResPopup) as GameObject).GetComponent<CommonDGPopupCtrl>();
		m_StorePopup.name = "StoreDetail";
		m_StorePopup.setPrefab(m_StoreDetail);

		GameObject prefab = m_StorePopup.getPrefab();
		m_StorePopupCtrl = prefab.GetComponent<StorePopupCtrl>();

		m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl.setParent(m_StorePopup.transform);

		m_StorePopup.setTitle(iTitle);
		m_StorePopup.setPanel(new Vector2(-160f, 1400f));
		m_StorePopup.setMessage(new Vector2(0, 30), new Vector2(-80f, -320f));
		m_StorePopup.setMessageTxt(false);

		m_StorePopup.setCansel(true);
		m_StorePopup.setOnCanselEvent(() => {
			m_StorePopup.close();
		});

		m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
		m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記", true);
		m_StorePopup.setOnAcceptEvent(() => {
			SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive(true);
			StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl(0), 0, false, finishWebViewAPI));
		});
		m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);
		m_StorePopup.setOnRejectEvent(() => {
			SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive(true);
			StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl(1), 1, false, finishWebViewAPI));
		});
		m_StorePopup.setOnClosedEvent(() => {
			UnityEngine.Object.Destroy(m_StorePopup.gameObject);
		});

		// The reject button's sound effect is changed to the OK sound.
		PlaySoundEffectEvent psse = m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>();
		psse._seName = ResourcePath.audio._se._buttonOK;

		m_StorePopup.open();
		m_StorePopupCtrl.open();

		// The controller is opened first and only then disabled.
		m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;
	}

	/// <summary>
	/// トレジャー獲得パネルを表示。
	/// </summary>
	private IEnumerator openGetTreasurePanelAsync(int iTreasureGrade) {
		// Plays the sound, shows the treasure panel for the given grade and waits until its closed
		// event destroys it.
		bool hasClosed = false;
		SingletonMonoBehaviour<SoundManager>.GetInstance().playSE(ResourcePath.audio._se._getTreasureItem);
		UnityAction<CommonDGPopupCtrl> onClosedEvent = (arg) => {
			hasClosed = true;
			UnityEngine.Object.Destroy(arg.gameObject);
		};
		GetTreasurePanelCtrl.createInstance(
			m_ResPopup,
			m_ResGetTreasurePanel,
			iTreasureGrade,
			onClosedEvent
		).open();
		while (!hasClosed) {
			yield return 0;
		}
	}

	/// <summary>
	/// リザルト報酬パネルを表示。
	/// </summary>
	private IEnumerator openResultIncentivePanelAsync(string iStageName, List<TUserIncentiveVEntity> iIncentives) {
		// Shows the first incentive and waits for OK, then calls itself with the rest of the list,
		// so three incentives produce three panels one after another. The list must not be empty,
		// because index 0 is read without a check.
		bool hasClosed = false;
		SingletonMonoBehaviour<SoundManager>.GetInstance().playSE(ResourcePath.audio._se._getResultReward);
		UnityAction onOKEvent = () => {
			hasClosed = true;
		};
		TUserIncentiveVEntity incentive = iIncentives[0];
		ResultIncentivePanelCtrl.createInstance(
			m_ResPopup,
			m_ResResultIncentivePanel,
			iStageName,
			incentive.incentive_cd,
			incentive.incentive_name,
			incentive.incentive_num,
			onOKEvent
		).open();
		while (!hasClosed) {
			yield return 0;
		}
		if (iIncentives.Count > 1) {
			yield return openResultIncentivePanelAsync(iStageName, iIncentives.GetRange(1, iIncentives.Count - 1));
		}
	}

	/// <summary>
	/// Reads the grade from characters 2 to 4 of the treasure code, for example "TB003" gives 3. It
	/// returns false with a grade of -1 when there is no result or no code.
	/// </summary>
	private bool tryGetTreasureGrade(out int oTreasureGrade) {
		oTreasureGrade = -1;
		if (StageInfo._stageResultData == null || string.IsNullOrEmpty(StageInfo._stageResultData._treasureCd)) {
			return false;
		}
		oTreasureGrade = int.Parse(StageInfo._stageResultData._treasureCd.Substring(2, 3));
		return true;
	}

	private void resetScores() {
		for (int i = 0; i < m_Scores.Length; i++) {
			m_Scores[i].text = string.Empty;
			m_Scores[i].gameObject.SetActive(false);
		}
	}

	private void resetCoins() {
		for (int i = 0; i < m_Coins.Length; i++) {
			m_Coins[i].text = string.Empty;
		}
	}

	private void resetBonuses() {
		for (int i = 0; i < m_Bonuses.Length; i++) {
			m_Bonuses[i].text = string.Empty;
		}
	}

	/// <summary>
	/// Runs the reveal steps in a fixed order, skipping any step whose value is 0: score, stars,
	/// bonus, coins with the treasure pop, the ingredient panel, the treasure panel and the
	/// incentive panels. Each panel step waits for its popup to close before the next one starts.
	/// </summary>
	private IEnumerator resultAnimationAsync() {
		if (StageInfo._score > 0) {
			yield return countUpScoreAsync(StageInfo._score);
			yield return new WaitForSeconds(0.75f);
		}
		if (StageInfo._stageResultData._stageStarNum > 0) {
			yield return enableStarAsync(StageInfo._stageResultData._stageStarNum);
			yield return new WaitForSeconds(1f);
		}
		if (StageInfo._stageResultData._bonusScore > 0) {
			yield return countUpBonusAsync(StageInfo._stageResultData._bonusScore);
			yield return new WaitForSeconds(1f);
		}

		// Uses the same parse as tryGetTreasureGrade. A missing code leaves the grade at -1, so
		// both treasure steps are skipped.
		int treasureGrade = -1;
		if (!string.IsNullOrEmpty(StageInfo._stageResultData._treasureCd)) {
			treasureGrade = int.Parse(StageInfo._stageResultData._treasureCd.Substring(2, 3));
		}

		if (StageInfo._stageResultData._stageCoin > 0) {
			yield return countUpCoinAsync(StageInfo._stageResultData._stageCoin, treasureGrade);
			yield return new WaitForSeconds(1f);
		}

		if (StageInfo._stageResultData != null && StageInfo._stageResultData._ingredients != null && StageInfo._stageResultData._ingredients.Count > 0) {
			yield return openResultPanelAsync();
		}

		// Only grades 1 to 3 show the treasure panel. A parsed grade of 0 or 4 or more is ignored
		// here and in countUpCoinAsync.
		if (treasureGrade > 0 && treasureGrade < 4) {
			yield return openGetTreasurePanelAsync(treasureGrade);
		}

		if (StageInfo._stageResultData._incentives != null && StageInfo._stageResultData._incentives.Count > 0) {
			yield return openResultIncentivePanelAsync(StageInfo._stageResultData._stage.stage_name, StageInfo._stageResultData._incentives);
		}

		// ステージクリア時にチュートリアルが解放済みであれば動画広告を再生する
		if (new UserDataCtrl().getUser().tutorial_type.Equals("1") &&
			UnityEngine.Random.value <= 0.1f) {
			createMovieInterstitialPopup();
		}

		m_BtnRetry.interactable = true;
		m_BtnToSelectStage.interactable = true;
	}

	/// <summary>
	/// Digit slot i shows the i-th digit from the right. For a score of 305, slot 0 gets 5, slot 1
	/// gets 0 and slot 2 gets 3. Slots from i onward show random digits until _fixTime adds up to
	/// 7, then slot i settles. m_Scores needs at least as many entries as the score has digits.
	/// </summary>
	private IEnumerator countUpScoreAsync(int iScore) {
		if (iScore <= 0) {
			yield break;
		}

		int iMaxLength = iScore.ToString().Length;
		for (int i = 0; i < iMaxLength; i++) {
			float iWaitTime = 0f;
			while (iWaitTime < 7f) {
				for (int j = i; j < iMaxLength; j++) {
					m_Scores[j].gameObject.SetActive(true);
					m_Scores[j].text = UnityEngine.Random.Range(0, 10).ToString();
				}
				yield return 0;
				iWaitTime += SingletonMonoBehaviour<SceneCtrl>.GetInstance()._fixTime;
			}
			m_Scores[i].text = iScore.ToString()[iMaxLength - 1 - i].ToString();
			StartCoroutine(scoreAnimationAsync(m_Scores[i]));
		}
	}

	/// <summary>
	/// Reveals one digit per frame, starting from the ones place, each with a smaller pop and a
	/// particle burst. m_Bonuses needs at least as many entries as the bonus has digits.
	/// </summary>
	private IEnumerator countUpBonusAsync(int iBonus) {
		if (iBonus <= 0) {
			yield break;
		}
		int iMaxLength = iBonus.ToString().Length;
		for (int i = 0; i < iMaxLength; i++) {
			m_Bonuses[i].text = iBonus.ToString()[iMaxLength - 1 - i].ToString();
			StartCoroutine(scoreAnimationAsync(m_Bonuses[i], 17.5f, 0.5f, true));
			yield return 0;
		}
	}

	/// <summary>
	/// Plays up to three star animations 0.25 seconds apart. A count above 3 still plays only
	/// three.
	/// </summary>
	private IEnumerator enableStarAsync(int iStarCount) {
		if (iStarCount <= 0) {
			yield break;
		}
		if (iStarCount >= 1) {
			m_StarAnimators[0].Play("ResultStar");
		}
		yield return new WaitForSeconds(0.25f);
		if (iStarCount >= 2) {
			m_StarAnimators[1].Play("ResultStar");
		}
		yield return new WaitForSeconds(0.25f);
		if (iStarCount >= 3) {
			m_StarAnimators[2].Play("ResultStar");
		}
	}

	/// <summary>
	/// Reveals the coin digits the same way as the bonus. For a grade from 1 to 3 it waits half a
	/// second and then shows the treasure pop on m_Treasure.
	/// </summary>
	private IEnumerator countUpCoinAsync(int iCoin, int iTreasureGrade) {
		if (iCoin <= 0) {
			yield break;
		}

		int iMaxLength = iCoin.ToString().Length;
		for (int i = 0; i < iMaxLength; i++) {
			m_Coins[i].text = iCoin.ToString()[iMaxLength - 1 - i].ToString();
			StartCoroutine(scoreAnimationAsync(m_Coins[i], 17.5f, 0.5f, true));
			yield return 0;
		}

		if (iTreasureGrade > 0 && iTreasureGrade < 4) {
			yield return new WaitForSeconds(0.5f);
			m_Treasure.showPop(iTreasureGrade);
		}
	}

	/// <summary>
	/// The scale at entry is treated as the base and restored at the end. Easing.OutQuad turns
	/// elapsed time into an angle in degrees, and its sine times iScaleUpSize is added to every
	/// axis of that base.
	/// </summary>
	private IEnumerator scoreAnimationAsync(Text iTarget, float iAnimationTime = 25f, float iScaleUpSize = 1.5f, bool iUseParticle = false) {
		Vector3 size = iTarget.rectTransform.localScale;
		float animationTime = iAnimationTime;

		if (iUseParticle) {
			ParticleSystem iParticle
				= (GameObject.Instantiate(m_ResStarParticle) as GameObject).GetComponent<ParticleSystem>();
			iParticle.transform.SetParent(iTarget.rectTransform, true);
			// Places the particle one unit toward the camera and half the text height lower than
			// the text's local position.
			iParticle.transform.localPosition
				= (iTarget.rectTransform.localPosition - Vector3.forward - Vector3.up * iTarget.rectTransform.rect.height * 0.5f);
			iParticle.transform.localScale = Vector3.one;
			iParticle.Play();
		}

		for (float i = 0; i < animationTime; i += SingletonMonoBehaviour<SceneCtrl>.GetInstance()._fixTime) {
			float progress = Easing.OutQuad(i, animationTime, 180f, 0f);
			float additional = Mathf.Sin(progress * Mathf.Deg2Rad) * iScaleUpSize;
			iTarget.rectTransform.localScale = size + Vector3.one * additional;
			yield return 0;
		}
		// Setting the base scale exactly at the end ensures the last frame of the loop does not
		// leave the text enlarged.
		iTarget.rectTransform.localScale = size;
	}

	/// <summary>
	/// Runs after a legal-notice page loads. The web view popup is created with openStorePopup as
	/// its callback so the store can be rebuilt.
	/// </summary>
	private void finishWebViewAPI(string iUrl, int iWebType, bool iViewFlag) {
		m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, openStorePopup);
	}

	/// <summary>
	/// OnStorePopup already opens the new popup, and open is then called on it again.
	/// </summary>
	public void openStorePopup() {
		OnStorePopup();
		m_StorePopup.open();
	}

	/// <summary>
	/// インタースティシャル動画報酬への誘導ポップアップを表示
	/// </summary>
	private void createMovieInterstitialPopup() {
		// Any earlier interstitial prompt is destroyed first so only one exists at a time.
		if (m_MovieInterstitialPopup != null) {
			UnityEngine.Object.Destroy(m_MovieInterstitialPopup.gameObject);
		}

		m_MovieInterstitialPopup = (GameObject.Instantiate(m_ResPopup) as GameObject).GetComponent<CommonDGPopupCtrl>();
		m_MovieInterstitialPopup.name = "MovieInterstitialPopup";

		SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl.setParent(m_MovieInterstitialPopup.transform);

		m_MovieInterstitialPopup.setPanel(new Vector2(-160f, 650f));
		m_MovieInterstitialPopup.setMessage(new Vector2(0, -25), new Vector2(-80f, -70f));
		m_MovieInterstitialPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
		m_MovieInterstitialPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
		m_MovieInterstitialPopup.setMessageType(PopupBase.MessageType.Simple);
		m_MovieInterstitialPopup.setMessageArea(false);

		m_MovieInterstitialPopup.setTitle("動画広告");
		m_MovieInterstitialPopup.setMessage("動画を最後まで視聴すると、\n「新米チケット」を一つプレゼント！\n\n３秒後に動画を再生します。");
		m_MovieInterstitialPopup.open();

		// The prompt stays up for three seconds before setMovieInterstitial closes it and plays
		// the ad.
		StartCoroutine(setMovieInterstitial());
	}

	/// <summary>
	/// 動画報酬ポップアップ作成
	/// </summary>
	private void createMovieDetailPopup(MAdsIncentiveVEntity iAdsIncentive) {
		//呼ばれるだびに生成されているので、すでにあるなら消す
		if (m_MovieDetailPopup != null) {
			UnityEngine.Object.Destroy(m_MovieDetailPopup.gameObject);
		}

		m_MovieDetailPopup = (GameObject.Instantiate(m_ResPopup) as GameObject).GetComponent<CommonDGPopupCtrl>();
		m_MovieDetailPopup.name = "MovieDetailPopup";
		m_MovieDetailPopup.setPrefab(m_MovieDetail);
		GameObject prefab = m_MovieDetailPopup.getPrefab();
		m_MovieDetailCtrl = prefab.GetComponent<MovieDetailCtrl>();

		SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl.setParent(m_MovieDetailPopup.transform);

		m_MovieDetailPopup.setPanel(new Vector2(-160f, 850f));
		m_MovieDetailPopup.setMessage(new Vector2(0, 47.5f), new Vector2(-20f, -215f));
		m_MovieDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		m_MovieDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_MovieDetailPopup.setMessageType(PopupBase.MessageType.Simple);
		m_MovieDetailPopup.setCansel(true);
		m_MovieDetailPopup.setMessageArea(false);
		m_MovieDetailPopup.setMessageTxt(false);

		m_MovieDetailPopup.open();
		m_MovieDetailPopup.setTitle("動画報酬");
		// 表示プレハブに情報をセット
		m_MovieDetailCtrl.SetMovie(iAdsIncentive.incentive_type, iAdsIncentive.incentive_cd, iAdsIncentive.incentive_name, iAdsIncentive.incentive_num);
		m_MovieDetailPopup.setOnCanselEvent(() => {
			m_MovieDetailPopup.close();
		});
		m_MovieDetailPopup.setOnOKEvent(() => {
			m_MovieDetailPopup.close();
		});
		m_MovieDetailPopup.setOKButtonText("OK", false);
	}

	/// <summary>
	/// インタースティシャル動画再生処理
	/// </summary>
	private IEnumerator setMovieInterstitial() {
		// After the 3-second prompt, the popup closes and the interstitial plays. Only a true
		// callback result requests the "Result" incentive, which then opens
		// createMovieDetailPopup.
		yield return new WaitForSeconds(3.0f);
		m_MovieInterstitialPopup.close();

		yield return SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._footerCtrl.playMovieInterstitialAsync((arg) => {
			if (arg) {
				StartCoroutine(getAdsIncentiveData());
			}
		});
	}

	/// <summary>
	/// 動画報酬データ取得処理
	/// </summary>
	private IEnumerator getAdsIncentiveData() {
		yield return SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(
			m_adsIncentiveDataCtrl.setAdsIncentive("Result", createMovieDetailPopup)
		);
	}
}
