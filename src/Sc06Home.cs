/*
 * Drives the home screen. On initialization it loads information, present and mission data, shows
 * the user's avatar and voice, and loads every popup prefab from Resources. It then lights the
 * notification marks and, when the user's tutorial_type is "1", plays received login bonuses one
 * popup at a time. Each popup is built by instantiating a frame prefab, optionally placing a
 * detail prefab inside it, parenting it under the shared PopupCtrl and wiring OK/cancel callbacks;
 * rebuilding a kind destroys the previous instance held in its field. Navigation buttons log
 * analytics, send avatar tap counts through the AppCtrl singleton, re-enable the header home
 * button and change scene, and resuming the app reloads present and mission data to refresh the
 * marks.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using VALVINOR;
using LitJson;


/// <summary>
/// Home.cs
/// ホーム画面 Controll
/// </summary>
public class Sc06Home : SceneBase {
	// カメラ
	UnityEngine.Camera m_UICamera { get { return VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._uiCamera; } }
	/// <summary>
	/// Each access looks the SceneCtrl singleton up again, so the header, footer and popup
	/// controllers are never cached in this class.
	/// </summary>
	private HeaderCtrl m_headerCtrl { get { return VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._headerCtrl; } }
	private FooterCtrl m_footerCtrl { get { return VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._footerCtrl; } }
	private PopupCtrl m_popupCtrl { get { return VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl; } }
	// 固有データ
	UnityEngine.GameObject m_ResPopup;						// IFPTDetail
	/// <summary>
	/// Prefab assets filled in by onInitialize; the popup builders instantiate m_ResPopup or
	/// m_ResView as the frame and pass these detail assets to setPrefab, so none of the builders
	/// can run before initialization has finished.
	/// </summary>
	UnityEngine.GameObject m_ResView;						// IFPTView
	UnityEngine.GameObject m_ResDetail;						// IFPTViewDetail
	UnityEngine.GameObject m_PTBulkDetail;                  // PTBulkDetail
	UnityEngine.GameObject m_TreasureChestDetail;			// TreasureChestDetail
	UnityEngine.GameObject m_LoginBonusDetail;				// LoginBonusDetail
	UnityEngine.GameObject m_MovieDetail;					// MovieDetail
	UnityEngine.GameObject m_WebViewDetail;					// WebViewDetail

	// Prefab
	private IFPTViewPopupCtrl m_IFPTViewPopup;				// IncompleteFeaturePopup
	/// <summary>
	/// Live popup instances, one per kind; each builder destroys the instance held here before
	/// creating a new one, and button callbacks read these fields at click time rather than
	/// capturing a fixed instance.
	/// </summary>
	private CommonDGPopupCtrl m_IFContentPopup;				// IncompleteFeaturePopup
	private CommonDGPopupCtrl m_PTContentPopup;				// ContentPopup
	private CommonDGPopupCtrl m_PTBulkPopup;                // PTBulkPopup
	private CommonDGPopupCtrl m_TreasureChestContentPopup = null;	// TreasureChestContentPopup
	private CommonDGPopupCtrl m_LoginBonusPopup = null;		// LoginBonusPopup
	private CommonDGPopupCtrl m_MovieRewardPopup = null;		// MovieRewardPopup
	private CommonDGPopupCtrl m_MovieDetailPopup = null;	// MovieDetailPopup
	private CommonDGPopupCtrl m_WebViewPopup = null;	// WebViewPopup

	// Prefab固有
	private IFPTDetailCtrl m_IFPTDetailCtrl;				// IFPTDetail
	/// <summary>
	/// Components taken from the detail view inside the matching popup via getPrefab; each is
	/// replaced whenever that popup is rebuilt.
	/// </summary>
	private PTBulkDetailCtrl m_PTBulkDetailCtrl;            // PTBulkDetail
	private TreasureChestCtrl m_TreasureChestCtrl;			// TreasureChestContent
	private LoginBonusCtrl m_LoginBonusCtrl;				// LoginBonusDetail
	private MovieDetailCtrl m_MovieDetailCtrl;	            // MovieDetail
	private HEWebViewCtrl m_HEWebViewCtrl;					// WebViewDetail

  // アプリケーションデータ
  UserDataCtrl m_userDataCtrl;
	/// <summary>
	/// Singleton data controllers cached in onInitialize; m_userDataCtrl above is instead a new
	/// UserDataCtrl created in setAvater.
	/// </summary>
	InformationDataCtrl m_informationDataCtrl;
  PresentDataCtrl m_presentDataCtrl;
	TreasureChestDataCtrl m_TreasureChestDataCtrl;
  UserMissionDataCtrl m_missionDataCtrl;
  UserAvatarDataCtrl m_userAvatarDataCtrl;
  LoginBonusDataCtrl m_LoginBonusDataCtrl;
  AdsIncentiveDataCtrl m_adsIncentiveDataCtrl;

  // UserID
  [Header("UserID")]
  private int m_UserId;

  // Avatar
  [Header("Avatar")]
	[SerializeField] private Image _avatarImg;
	/// <summary>
	/// Counts taps on the avatar; setAvatarTapData sends the count only when it is above zero.
	/// </summary>
	[SerializeField] private Avatar2DTap _avatar2DTap;

  // AvatarVoice
  [Header("AvatarVoice")]
  [SerializeField] private AvatarVoiceCtrl _avatarVoiceCtrl;

  // Reward
  [Header("Reward")]
  string m_RewardType;

  // Timer
  Coroutine m_CountTimeCoroutine;

  // ログインボーナスにおける、受け取りボタンの割り込みを防ぐためにコールバックを受け取るフラグ変数
  bool m_LoginBonusAcceptanceFlag = false;

  // 固定
  const string LANG = "Japanese";
  // 更新&着用可能リソース
  [Space]
  [SerializeField] private GameObject[] _objectObtainableMarkList;
	/// <summary>
	/// Chest mark, enabled from loadTreasureStatus and the countdown coroutine, and also handed to
	/// TreasureChestCtrl when the chest popup is built so that controller can change it.
	/// </summary>
	[SerializeField] private Image _imageTreasureObtainableMark;

  //--------------------------------------
  // オーバーライド
  //--------------------------------------
  protected override void Awake() {
		// Registers the Sc06Home found in the scene, together with the voice controller, with the
		// header before the base Awake runs; if none is found the header is left unchanged.
		var obj = FindObjectOfType<Sc06Home>();
		if (obj != null)
			m_headerCtrl.setHome(obj, _avatarVoiceCtrl);

		base.Awake();
	}

	protected override void Start() {
		base.Start();
	}

	/// <summary>
	/// Each yield finishes before the next load starts, so by the time the shared UI is enabled at
	/// the end every prefab field is set and the popup builders can run.
	/// </summary>
	protected override IEnumerator onInitialize() {
    // シーンマネージャーのフラグをfalseにする
    SingletonMonoBehaviour<SceneCtrl>.GetInstance()._isFirst = false;

		// The home button stays disabled while this screen is shown; each navigation handler
		// enables it again before changing scene.
		m_headerCtrl.interactableHomeButtom(false);
		m_informationDataCtrl = InformationDataCtrl.Instance;
    m_presentDataCtrl = PresentDataCtrl.Instance;
		m_TreasureChestDataCtrl = TreasureChestDataCtrl.Instance;
    m_missionDataCtrl = UserMissionDataCtrl.Instance;
    m_userAvatarDataCtrl = UserAvatarDataCtrl.Instance;
    m_LoginBonusDataCtrl = LoginBonusDataCtrl.Instance;
    m_adsIncentiveDataCtrl = AdsIncentiveDataCtrl.Instance;
    // These three loads complete before setInformation reads the releasable flags for the marks.
    yield return m_informationDataCtrl.loadAsyc();
    yield return m_presentDataCtrl.loadAsyc();
    yield return m_missionDataCtrl.getMissionList();

    // Avater&Voiceの設定
    yield return StartCoroutine(setAvater());

    // 各ポップアップの元データを読み込み
    var resPopupLoad = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
    yield return resPopupLoad;
    // asset is null when nothing is found at the path, which leaves the field null.
    m_ResPopup = (GameObject)resPopupLoad.asset;

    resPopupLoad = Resources.LoadAsync<GameObject>(ResourcePath.popup._ifptview);
    yield return resPopupLoad;
    m_ResView = (GameObject)resPopupLoad.asset;

    resPopupLoad = Resources.LoadAsync<GameObject>(ResourcePath.home._ifptDetail);
    yield return resPopupLoad;
    m_ResDetail = (GameObject)resPopupLoad.asset;

    resPopupLoad = Resources.LoadAsync<GameObject>(ResourcePath.home._ptbulkDetail);
    yield return resPopupLoad;
    m_PTBulkDetail = (GameObject)resPopupLoad.asset;
    
    resPopupLoad = Resources.LoadAsync<GameObject>(ResourcePath.home._chestDetail);
		yield return resPopupLoad;
		m_TreasureChestDetail = (GameObject)resPopupLoad.asset;

		resPopupLoad = Resources.LoadAsync<GameObject>(ResourcePath.home._loginBonusDetail);
		yield return resPopupLoad;
		m_LoginBonusDetail = (GameObject)resPopupLoad.asset;

		resPopupLoad = Resources.LoadAsync<GameObject>(ResourcePath.home._movieDetail);
		yield return resPopupLoad;
		m_MovieDetail = (GameObject)resPopupLoad.asset;

		resPopupLoad = Resources.LoadAsync<GameObject>(ResourcePath.home._heWebViewDetail);
		yield return resPopupLoad;
		m_WebViewDetail = (GameObject)resPopupLoad.asset;

    // フッターを除けばしばらくタップが無いのでここで更新タイミングの認知させる
    StartCoroutine(setInformation());
    // setInformation was started without waiting, so the marks and the login-bonus check run while
    // the shared UI is enabled here.
    SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI.setEnable(true);
  }

  /// <summary>
  /// ユーザー情報から更新要素を取得
  /// </summary>
  IEnumerator setInformation() {
    // Index 0 is the mission mark and index 1 the combined information/present mark, so the array
    // must hold at least two objects.
    _objectObtainableMarkList[0].SetActive(m_missionDataCtrl.getMissionReleasable());    // ミッション情報
    _objectObtainableMarkList[1].SetActive(m_informationDataCtrl.getInformationReleasable() || m_presentDataCtrl.getPresentReleasable());    // おしらせ・プレゼント情報
    // Starts the treasure status load without waiting for it.
    checkTreasure();
    // ユーザーデータのチュートリアルフラグで分岐
    if (new UserDataCtrl().getUser().tutorial_type == "1")
    {
      // laodApiFinishedCoroutine is called back with whether bonus data is present; the
      // login-bonus sequence starts only when that value is true.
      yield return m_LoginBonusDataCtrl.loadAsync(new UserDataCtrl().getUser().user_id, LANG, laodApiFinishedCoroutine);
    }
  }

  /// <summary>
  /// UserLoginBonusDatactrlのDataがnullか判断するフラグを受け取り、nullでない時コルーチンを回す
  /// </summary>
  private void laodApiFinishedCoroutine(bool iBonusDataFlag)
  {
    if (iBonusDataFlag)
    {
      StartCoroutine(getLoginBonus());
    }
  }

  protected override IEnumerator onTerminate() {
		return base.onTerminate();
	}

  /// <summary>
  /// ユーザー情報からアバターの画像を設定（アバターのボイス再生）
  /// </summary>
	private IEnumerator setAvater() {
    // ユーザー情報の取得
    m_userDataCtrl = new UserDataCtrl();
    // loadTreasureStatus sends this cached user id, so a treasure check before setAvater has run
    // would send the default 0.
    m_UserId = m_userDataCtrl.getUser().user_id;
		string avatarCD = m_userDataCtrl.getUser().avatar_cd;
    // Sprite first, then voice; both are keyed by the same avatar code.
    yield return setSprite(avatarCD);
    yield return setAvatarVoice(avatarCD);
  }

	private IEnumerator setAvatarVoice(string iAvatarCD) {
		yield return _avatarVoiceCtrl.setAvatarVoice(iAvatarCD);
	}

  private IEnumerator setSprite(string spriteName) {
    // アバター画像切り替え
		var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.avatar._avatarImagesRoot, spriteName));
    yield return request;
    var image = request.GetAsset<Sprite>();
		// Yielding the sprite object itself only waits one frame before it is assigned; a null
		// result clears the image.
		yield return image;
		_avatarImg.sprite = image;
	}

  /// <summary>
  /// ログインボーナスを作成 LoginBonusAPI(ログインボーナスチュートリアル)が解答
  /// </summary>
  private IEnumerator getLoginBonus() {
    // Counts how many id-3 bonuses have already been shown, so LoginBonusCtrl receives 0 for the
    // first such popup, 1 for the second, and so on.
    int aRegistrationProcessBonusCounter = 0;
    List<MLoginBonusVEntity> aLoginBonusList = m_LoginBonusDataCtrl.getLoginBonusList();
    List<TUserLoginBonusVEntity> aUserLoginBonusBoxList = m_LoginBonusDataCtrl.getUserLoginBonusBoxList();
    // Only entries with receipt_flg "1" get a popup, in list order; the full box list is still
    // passed to every popup for display.
    List<TUserLoginBonusVEntity> aUserLoginBonusList = aUserLoginBonusBoxList.Where(x => x.receipt_flg == "1").ToList();
    // The received entries with login_bonus_id 3, passed whole to every popup together with the
    // running counter.
    List<TUserLoginBonusVEntity> aRegistrationProcessBonusList= aUserLoginBonusList.Where(x => x.login_bonus_id == 3).ToList();

    // 順番にポップアップを表示する
    foreach (TUserLoginBonusVEntity aLoginBonus in aUserLoginBonusList)
    {
      createLoginBonusPopup(aLoginBonusList, aUserLoginBonusBoxList, aRegistrationProcessBonusList, aLoginBonus.login_bonus_id, aRegistrationProcessBonusCounter);
      // OKボタンを押してコールバックされたら、ループ続行
      yield return new WaitWhile(() => m_LoginBonusAcceptanceFlag == false);
      if (aLoginBonus.login_bonus_id == 3)
      {
        aRegistrationProcessBonusCounter++;
      }
      Debug.Log(aRegistrationProcessBonusCounter);
      // Reset so the next popup waits for its own OK press instead of passing straight through.
      m_LoginBonusAcceptanceFlag = false;
    }
    // After the last bonus, anything still parented under the shared popup controller is cleared;
    // nothing happens when it has no children.
    if (m_popupCtrl.transform.childCount != 0)
      clearPopup();

    yield break;
  }

  /// <summary>
  /// 宝箱の空き状況の確認
  /// </summary>
  public void checkTreasure() {
		// Fire-and-forget: this returns before the API call finishes, and the mark is updated
		// later by the coroutine.
		StartCoroutine(loadTreasureStatus());
		return;
	}

	private IEnumerator loadTreasureStatus() {
		// APIを回し更新状態を知る
		yield return m_TreasureChestDataCtrl.loadAsync(m_UserId, LANG, false, null);
		_imageTreasureObtainableMark.enabled = m_TreasureChestDataCtrl.getTreasureReleasable();
		// Countdowns are started only while the data controller reports a box as releasing.
		if (m_TreasureChestDataCtrl.getTreasureWhileReleasing()) {
			setCount();
		}
	}

	public void setCount() {
		List<TUserTreasureBoxList> m_TreasureBoxList = m_TreasureChestDataCtrl.getTreasureBoxList();
		// Lazy query that picks boxes with unlock_state_type "2" when the foreach runs, keeping
		// only their lock time and open start time.
		var m_timedWaitingTreasureBoxes = from box in m_TreasureBoxList where box.unlock_state_type == "2" select new { box.lock_time, box.open_start_at };

		if (m_timedWaitingTreasureBoxes != null) {
			foreach (var item in m_timedWaitingTreasureBoxes) {
				// Each setTimer call stops the countdown started by the previous one, so when
				// several boxes match only the last box's countdown keeps running.
				setTimer(item.lock_time, item.open_start_at);
			}
		}
	}

	private void setTimer(int iLockTime, string iOpenStartAt) {
		if (m_CountTimeCoroutine != null) {
			StopCoroutine(m_CountTimeCoroutine);
		}
		int m_Time = 0;
		// DateTime.Parse uses the current culture and throws FormatException on text it cannot
		// parse; the elapsed time is measured against local time.
		System.DateTime m_Date = System.DateTime.Parse(iOpenStartAt);
		System.DateTime m_NowTime = System.DateTime.Now;
		System.TimeSpan m_timeSpan = m_NowTime - m_Date;

		//タイマーをセット
		m_Time = m_timeSpan.Hours * 60 + m_timeSpan.Minutes;
		int m_iLockTime = iLockTime - m_Time;
		m_iLockTime = (m_iLockTime * 60) - m_timeSpan.Seconds;

		// 0の時は即アイコンを表示させる
		if (m_iLockTime <= 0) {
			// The lock time has already passed, so the mark appears at once and no coroutine is
			// started.
			_imageTreasureObtainableMark.enabled = true;
			return;
		}
		// Stored so that a later setTimer or onClickBtnToChest can stop it.
		m_CountTimeCoroutine = StartCoroutine(countUntilCancellation(m_iLockTime));
	}

	private IEnumerator countUntilCancellation(int iTime) {
		// WaitForSeconds uses scaled time, so a changed Time.timeScale lengthens or shortens this
		// wait.
		yield return new WaitForSeconds(iTime);
		_imageTreasureObtainableMark.enabled = true;
	}

  /// <summary>
  /// ログインボーナスのポップアップ生成
  /// </summary>
  private void createLoginBonusPopup(List<MLoginBonusVEntity> iLoginBonusList, List<TUserLoginBonusVEntity> iUserLoginBonusBoxList, List<TUserLoginBonusVEntity> iRegistrationProcessBonus, int iLoginBonusType, int iRegistrationCounter)
  {
    // Returned by LoginBonusCtrl.setLoginBonus and deactivated by the OK handler.
    GameObject aObjectDialog = null;
    // Panel height is 950 by default and 1150 for bonus types 1 and 4.
    float aLocalYSize = 950f;

    // ミッション編のみ上方向に各ボックスの差分を足しているのでここで差異
    if (iLoginBonusType == 1 || iLoginBonusType == 4)
    { 
      aLocalYSize = 1150f;
    }

    if (m_LoginBonusPopup != null)
      Destroy(m_LoginBonusPopup.gameObject);

    m_LoginBonusPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
    m_LoginBonusPopup.name = "LoginBonusPopup";
    // The detail prefab must be set before getPrefab is called, because getPrefab returns the view
    // whose LoginBonusCtrl is configured next.
    m_LoginBonusPopup.setPrefab(m_LoginBonusDetail);
    GameObject m_view = m_LoginBonusPopup.getPrefab();
    m_LoginBonusCtrl = m_view.GetComponent<LoginBonusCtrl>();
    // setLoginBonus receives the bonus lists, the type, the counter and the popup's OK button and
    // text, and returns the dialog object that the OK handler later hides.
    aObjectDialog = m_LoginBonusCtrl.setLoginBonus(iLoginBonusList, iUserLoginBonusBoxList, iRegistrationProcessBonus, iLoginBonusType, iRegistrationCounter, m_LoginBonusPopup._btnOK, m_LoginBonusPopup._txtOK);
    m_popupCtrl.setParent(m_LoginBonusPopup.transform);

    // The title is the login_bonus_title of the first master entry whose id equals the type; with
    // no match, FirstOrDefault gives null.
    m_LoginBonusPopup.setTitle(iLoginBonusList.Where(x => x.login_bonus_id == iLoginBonusType).Select(x => x.login_bonus_title).FirstOrDefault());
    m_LoginBonusPopup.setPanel(new Vector2(-160f, aLocalYSize));
    m_LoginBonusPopup.setMessage(new Vector2(0.0f, 0.0f), new Vector2(-80, -290));
    m_LoginBonusPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
    m_LoginBonusPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
    m_LoginBonusPopup.setMessageType(PopupBase.MessageType.Simple);
    m_LoginBonusPopup.setMessageArea(false);
    m_LoginBonusPopup.setMessageTxt(false);
    // Setting the flag is what lets getLoginBonus move on to the next received bonus.
    m_LoginBonusPopup.setOnOKEvent(() => {
      m_LoginBonusPopup.close();
      aObjectDialog.SetActive(false);
      m_LoginBonusAcceptanceFlag = true;
    });

    if (iLoginBonusType == 1 || iLoginBonusType == 4)
    // ログインボーナス（章クリア後ボーナス・ 入会200日記念ボーナス）から受け取れないように修正
    {
      // For these types the popup's own OK button is made non-interactable and invisible, and its
      // text is hidden.
      m_LoginBonusPopup._btnOK.interactable = false;
      m_LoginBonusPopup._btnOK.GetComponent<Image>().enabled = false;
      m_LoginBonusPopup._txtOK.gameObject.SetActive(false);
    }

    m_LoginBonusPopup.setOKButtonText("OK");
    m_LoginBonusPopup.open();
  }

  /// <summary>
  /// 動画重配分変化処理
  /// </summary>
  private void changeMovieRewardData()
  {
    // createMovieRewardPopup overwrites the argument it receives, so this value does not change
    // which message is shown.
    m_RewardType = "Reward";
		// The footer plays the ad and calls OnFinished afterwards.
		m_footerCtrl.playUnityAds(() => OnFinished());
	}

  /// <summary>
  /// 動画再生終了後
  /// </summary>
  private void OnFinished()
  {
    // Started on the AppCtrl singleton, so the coroutine belongs to that object and is not stopped
    // when this behaviour is disabled or destroyed.
    SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(getAdsIncentiveData());
  }

  /// <summary>
  /// 動画報酬取得
  /// </summary>
  private IEnumerator getAdsIncentiveData()
  {
    // setAdsIncentive receives "Home" and createMovieDetailPopup as its callback, which then shows
    // the reward it reports.
    yield return SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(m_adsIncentiveDataCtrl.setAdsIncentive("Home",createMovieDetailPopup));
  }

  /// <summary>
  /// 動画のポップアップ生成
  /// </summary>
  private void createMovieRewardPopup(string iMovieType)
  {
    if (m_MovieRewardPopup != null)
      Destroy(m_MovieRewardPopup.gameObject);

    m_MovieRewardPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
    m_MovieRewardPopup.name = "MovieRewardPopup";
    m_popupCtrl.setParent(m_MovieRewardPopup.transform);
    m_MovieRewardPopup.setPanel(new Vector2(-160, 900));
    m_MovieRewardPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
    m_MovieRewardPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
    m_MovieRewardPopup.setMessageType(PopupBase.MessageType.Simple);
    m_MovieRewardPopup.setCansel(true);
    m_MovieRewardPopup.setMessageArea(false);

    // 動画プレイヤーが準備が出来てない場合、準備が出来てない旨のポップアップを出す
    iMovieType = m_footerCtrl.isPreparedUnityAdsAsync() ? "Movie" : "NotMovie";

    // タイトル設定
    m_MovieRewardPopup.setTitle("動画広告");

    // 動画種別別メッセージ表示変更
    switch (iMovieType)
    {
      // The message depends on the cached user's ads_home_cnt: above zero it shows the remaining
      // count, otherwise a fixed message is shown and OK is grayed out.
      case "Movie":
        string message = string.Empty;
        // ヘッダーで受け取った再生可能回数が0以上なら表示、0以下なら表示を変え動画を再生不可
        if (m_userDataCtrl.getUser().ads_home_cnt > 0)
        {
          // For example, an ads_home_cnt of 3 fills {0} with 3.
          message = string.Format("動画を見たら\n「しょうゆ」が1つ貰えます\n動画を見ますか？\n\n残り再生回数 : {0}回", m_userDataCtrl.getUser().ads_home_cnt);
        }
        else
        {
          message = "本日分は再生済みです";
          m_MovieRewardPopup.grayedOutOK(true);
        }
        m_MovieRewardPopup.setMessage(message);
        break;
      // Shown when the footer reports the ad is not prepared; OK then only closes the popup.
      case "NotMovie":
        m_MovieRewardPopup.setMessage("動画準備中で\n再生できませんでした。");
        break;
      default: break;
    }

    m_MovieRewardPopup.setOnCanselEvent(() => {
      m_MovieRewardPopup.close();
    });

    // 動画種別別のOKボタンの挙動を実装
    if (iMovieType == "Movie")
    { 
      // On a playable ad, OK starts the ad flow; this handler does not close the popup.
      m_MovieRewardPopup.setOnOKEvent(() => {
        changeMovieRewardData();
      });
    } else if (iMovieType == "NotMovie")
    {
      m_MovieRewardPopup.setOnOKEvent(() => {
        m_MovieRewardPopup.close();
      });
    }

    // open is not called here; onClickBtnToMovieDetailPopup opens the popup after building it.
    m_MovieRewardPopup.setOKButtonText("OK");
  }

  /// <summary>
  /// 動画確認のポップアップ生成
  /// </summary>
  private void createMovieDetailPopup(MAdsIncentiveVEntity iAdsIncentive)
  {
    if (m_MovieDetailPopup != null)
      Destroy(m_MovieDetailPopup.gameObject);

    m_MovieDetailPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
    m_MovieDetailPopup.name = "MovieDetailPopup";
    m_MovieDetailPopup.setPrefab(m_MovieDetail);
    GameObject m_view = m_MovieDetailPopup.getPrefab();
    m_MovieDetailCtrl = m_view.GetComponent<MovieDetailCtrl>();
    m_popupCtrl.setParent(m_MovieDetailPopup.transform);

    m_MovieDetailPopup.setPanel(new Vector2(-160, 900));
    m_MovieDetailPopup.setMessage(new Vector2(0f, 47.5f), new Vector2(-20, -215));
    m_MovieDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
    m_MovieDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
    m_MovieDetailPopup.setMessageType(PopupBase.MessageType.Simple);
    m_MovieDetailPopup.setCansel(true);
    m_MovieDetailPopup.setMessageArea(false);
    m_MovieDetailPopup.setMessageTxt(false);
    // The popup is opened before its title and reward contents are set, so those are applied to an
    // already open popup.
    m_MovieDetailPopup.open();

    // タイトル設定
    m_MovieDetailPopup.setTitle("動画報酬");

    // 動画報酬表示設定
    m_MovieDetailCtrl.SetMovie(iAdsIncentive.incentive_type, iAdsIncentive.incentive_cd, iAdsIncentive.incentive_name, iAdsIncentive.incentive_num);

    // OKイベントをセット
    m_MovieDetailPopup.setOnCanselEvent(() => {
      // Cancel and OK both only close the popup.
      m_MovieDetailPopup.close();
    });
    m_MovieDetailPopup.setOnOKEvent(() => {
      m_MovieDetailPopup.close();
    });
    m_MovieDetailPopup.setOKButtonText("OK");
  }

  /// <summary>
  /// 未実装機能お知らせ,プレゼントが見たのでデータを削除する
  /// </summary>
  private void clearIFData()
  {
    // Finds the InformationCtrl in the loaded scene and has it clear its data.
    InformationCtrl m_info = FindObjectOfType<InformationCtrl>();
    m_info.clearIF();
  }

  /// <summary>
  /// 未実装機能表示ポップアップ生成
  /// </summary>
  private void createIFPTViewPopup()
  {
    if (m_IFPTViewPopup != null)
      Destroy(m_IFPTViewPopup.gameObject);

    // Uses the m_ResView prefab as the frame instead of the common one, and is parented under the
    // shared popup controller.
    m_IFPTViewPopup = Instantiate(m_ResView).GetComponent<IFPTViewPopupCtrl>();
    m_IFPTViewPopup.name = "IFPTViewPopup";
    m_popupCtrl.setParent(m_IFPTViewPopup.transform);      // Popup の子に入れる
    m_IFPTViewPopup.setButtonType(IFPTViewPopupCtrl.ButtonType.Single);
    m_IFPTViewPopup.setMessageType(PopupBase.MessageType.Scrollable);
    // The new-marks on the two tabs mirror the same releasable flags that drive mark index 1.
    m_IFPTViewPopup.setInformationNew(m_informationDataCtrl.getInformationReleasable());
    m_IFPTViewPopup.setPresentNew(m_presentDataCtrl.getPresentReleasable());
    // The present flag is true only when ap_auto_return is exactly "1".
    m_IFPTViewPopup.setPresentFlg(m_userDataCtrl.getUser().ap_auto_return.Equals("1"));
    m_IFPTViewPopup.open();

    // OKイベントをセット
    m_IFPTViewPopup.setOnOKEvent(() => {
      // Closing the list clears the information data through InformationCtrl before the popup
      // closes.
      clearIFData();
      m_IFPTViewPopup.close();
    });
    m_IFPTViewPopup.setOKButtonText("閉じる");
  }

  /// <summary>
  /// 未実装機能詳細ポップアップ生成
  /// </summary>
	private CommonDGPopupCtrl createContentPopup(CommonDGPopupCtrl m_detailPopup, int iUserID, string iMessageTitle, Sprite iEventImg, string iType, string iName, int iNum, string iMessage, Sprite iPresentImg = null) {
		// The popup passed in is destroyed and the new instance is returned; callers assign the
		// result back to their own field, because the parameter is only a copy of the reference.
		if (m_detailPopup != null)
			Destroy(m_detailPopup.gameObject);

		m_detailPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
		m_detailPopup.name = "IFPTDetailPopup";
		m_detailPopup.setPrefab(m_ResDetail);
		GameObject m_view = m_detailPopup.getPrefab();
		m_IFPTDetailCtrl = m_view.GetComponent<IFPTDetailCtrl>();
		m_popupCtrl.setParent(m_detailPopup.transform); // Popup の子に入れる

		m_detailPopup.setPanel(new Vector2(-160, 1000));
		m_detailPopup.setMessage(new Vector2(0.0f, 50.0f), new Vector2(-80, -290));
		// Opened before its type, title and contents are set.
		m_detailPopup.open();
		m_detailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		m_detailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_detailPopup.setMessageType(PopupBase.MessageType.Simple);
		m_detailPopup.setMessageArea(false);
		m_detailPopup.setMessageTxt(false);

		// プレゼント用データがnullが判断
		if (iPresentImg == null) {
			// No present image means an information detail: the given title, the label image and
			// the message text.
			m_detailPopup.setTitle(iMessageTitle);
			m_IFPTDetailCtrl.setDetailType(IFPTDetailCtrl.DetailType.IFDetail);
			m_IFPTDetailCtrl.setEventTitle(iEventImg);
			m_IFPTDetailCtrl.setWebViewMessage(iMessage);
		} else {
			// ポップアップの挙動設定
			m_detailPopup.setTitle("受け取り");
			// With a present image, the title is fixed and the image, message, type, count and
			// name go to the present view.
			m_IFPTDetailCtrl.setDetailType(IFPTDetailCtrl.DetailType.PTDetail);
			m_IFPTDetailCtrl.setPTImage(iPresentImg, iMessage, iType, iNum, iName);
		}

		// 現状、表記のみ
		m_IFPTDetailCtrl.setDetailType(m_IFPTDetailCtrl._detailType);
		m_IFPTDetailCtrl.open();

		// OKイベントをセット
		m_detailPopup.setOnOKEvent(() => {
			// OK returns to the list popup held in m_IFPTViewPopup on its current page; this
			// handler does not close the detail itself.
			m_IFPTViewPopup.setPageCtrl(m_IFPTViewPopup.m_popupType);
			m_IFPTViewPopup.open();
		});
		m_detailPopup.setOKButtonText("OK");
		return m_detailPopup;
	}

  /// <summary>
  /// プレゼント一括受取ポップアップ生成
  /// </summary>
  private void createPTBulkPopup(int iPresentNum)
  {
    if (m_PTBulkPopup != null)
      Destroy(m_PTBulkPopup.gameObject);

    m_PTBulkPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
    m_PTBulkPopup.name = "MovieDetailPopup";
    m_PTBulkPopup.setPrefab(m_PTBulkDetail);
    GameObject m_view = m_PTBulkPopup.getPrefab();
    m_PTBulkDetailCtrl = m_view.GetComponent<PTBulkDetailCtrl>();
    m_popupCtrl.setParent(m_PTBulkPopup.transform);

    m_PTBulkPopup.setPanel(new Vector2(-160, 750));
    m_PTBulkPopup.setMessage(new Vector2(0.0f, 50.0f), new Vector2(-80, -220));
    m_PTBulkPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
    m_PTBulkPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
    m_PTBulkPopup.setMessageType(PopupBase.MessageType.Simple);
    m_PTBulkPopup.setCansel(true);
    m_PTBulkPopup.setMessageArea(false);
    m_PTBulkPopup.setMessageTxt(false);

    // プレゼント数を設定
    m_PTBulkDetailCtrl.setPTNum(iPresentNum);
    // The present count is set on the detail before the detail and then the frame are opened.
    m_PTBulkDetailCtrl.open();

    m_PTBulkPopup.setTitle("プレゼント一括受取");
    m_PTBulkPopup.open();

    // OKイベントをセット
    m_PTBulkPopup.setOnCanselEvent(() => {
      m_PTBulkPopup.close();
    });
    m_PTBulkPopup.setOnOKEvent(() => {
      m_PTBulkPopup.close();
    });
    m_PTBulkPopup.setOKButtonText("OK");
  }

  /// <summary>
  /// WebViewのポップアップ作成
  /// </summary>
  private void createWebViewPopup(string iUrl, string iTitle, Sprite iLabel)
  {
    int m_popupScale = 0;
    // ポップアップが開いているか判断
    if (m_WebViewPopup != null)
      Destroy(m_WebViewPopup.gameObject);

    // サイズの変更
    m_popupScale = 1480;

    // WebViewのポップアップをInstantiate
    m_WebViewPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
    m_WebViewPopup.name = "WebViewDetail";
    m_WebViewPopup.setPrefab(m_WebViewDetail);
    GameObject m_view = m_WebViewPopup.getPrefab();
    m_HEWebViewCtrl = m_view.GetComponent<HEWebViewCtrl>();
    m_popupCtrl.setParent(m_WebViewPopup.transform); // Popup の子に入れる

    m_WebViewPopup.setTitle(iTitle);
    // The height comes from m_popupScale, 1480, and the x value is -60, unlike the -160 used by
    // the other builders.
    m_WebViewPopup.setPanel(new Vector2(-60, m_popupScale));
    m_WebViewPopup.setMessage(new Vector2(0f, 70f), new Vector2(-80, -240));
    m_WebViewPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
    m_WebViewPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
    m_WebViewPopup.setMessageType(PopupBase.MessageType.Simple);
    m_WebViewPopup.setMessageArea(false);
    m_WebViewPopup.setMessageTxt(false);

    // Webviewに画像データを入れる
    m_HEWebViewCtrl.setEventTitle(iLabel);

    m_WebViewPopup.setCansel(true);
    // WebViewのメッセージポップアップを生成
    m_WebViewPopup.setOnCanselEvent(() => {
      // Cancel and OK do the same work: restore the list page, close the web view, close and
      // destroy this popup, then reopen the list.
      m_IFPTViewPopup.setPageCtrl(m_IFPTViewPopup.m_popupType);
      m_HEWebViewCtrl.closeWebView();
      m_WebViewPopup.close();
      Destroy(m_WebViewPopup.gameObject);

      // WindowSizeに応じ生成された要素を再度Open
      m_IFPTViewPopup.open();
    });

    m_WebViewPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
    m_WebViewPopup.setOKButtonText("OK");
    m_WebViewPopup.setOnOKEvent(() => {
      m_IFPTViewPopup.setPageCtrl(m_IFPTViewPopup.m_popupType);
      m_HEWebViewCtrl.closeWebView();
      m_WebViewPopup.close();
      Destroy(m_WebViewPopup.gameObject);

      // WindowSizeに応じ生成された要素を再度Open
      m_IFPTViewPopup.open();
    });

    // The OK button component is disabled and then handed, with the view transform and the URL, to
    // openWebView.
    m_WebViewPopup._btnOK.enabled = false;
    m_HEWebViewCtrl.openWebView(m_view.transform, iUrl, m_WebViewPopup._btnOK);
  }

	/// <summary>
	/// 宝箱のポップアップ生成
	/// </summary>
	private CommonDGPopupCtrl createTreasureChestContentPopup() {
		if (m_TreasureChestContentPopup != null)
			Destroy(m_TreasureChestContentPopup.gameObject);

		m_TreasureChestContentPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
		m_TreasureChestContentPopup.name = "TreasureChestPopup";
		m_TreasureChestContentPopup.setPrefab(m_TreasureChestDetail);
		GameObject m_view = m_TreasureChestContentPopup.getPrefab();
		m_TreasureChestCtrl = m_view.GetComponent<TreasureChestCtrl>();
		// Gives the chest controller this screen's chest mark and checkTreasure as its callback,
		// so that controller can refresh the home mark.
		m_TreasureChestCtrl._objectObtainableMark = _imageTreasureObtainableMark;
		m_TreasureChestCtrl.callbacks = checkTreasure;
		m_popupCtrl.setParent(m_TreasureChestContentPopup.transform); // Popup の子に入れる

		m_TreasureChestContentPopup.setTitle("宝箱");
		m_TreasureChestContentPopup.setPanel(new Vector2(-160, 1200));
		m_TreasureChestContentPopup.setMessage(new Vector2(0.0f, 0.0f), new Vector2(-80, -290));
		// Opened before its type and message settings are applied.
		m_TreasureChestContentPopup.open();
		m_TreasureChestContentPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		m_TreasureChestContentPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_TreasureChestContentPopup.setMessageType(PopupBase.MessageType.Simple);
		m_TreasureChestContentPopup.setMessageArea(false);
		m_TreasureChestContentPopup.setMessageTxt(false);

		// OKイベントをセット
		m_TreasureChestContentPopup.setOnOKEvent(() => {
			m_TreasureChestContentPopup.close();
		});
		m_TreasureChestContentPopup.setOKButtonText("OK");

		// 解錠確認ポップアップに必要な要素を渡す
		StartCoroutine(m_TreasureChestCtrl.onInitialize(m_popupCtrl));
		return m_TreasureChestContentPopup;
	}

  // ---------------------------------------------
  // avatarTap
  public IEnumerator setAvatarTapData() {
    // Sends only when at least one tap was counted, passing the avatar code, the count and "1" to
    // setTapAvatar.
    if (_avatar2DTap.getAvatarCount() > 0) {
      yield return m_userAvatarDataCtrl.setTapAvatar(m_userDataCtrl.getUser().avatar_cd, _avatar2DTap.getAvatarCount(), "1");
    }      
    yield break;
  }
  public UserDataCtrl setUserData() {
    // Returns the UserDataCtrl created in setAvater, which is null until that has run.
    return m_userDataCtrl;
  }

  /// <summary>
  /// ミッション押下
  /// </summary>
	public void onClickBtnToMission() {
    AppCtrl.sendAnalyticsLog("HOME", "MISSION", string.Empty);
    // Started on the AppCtrl singleton rather than on this behaviour, so the send is not tied to
    // this scene object's lifetime across the scene change below.
    VALVINOR.SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(setAvatarTapData());
    m_headerCtrl.interactableHomeButtom(true);
    _avatarVoiceCtrl.stopSE();
    // Unlike the other navigation handlers, this one does not call clearPopup.
    VALVINOR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc07Mission")._index);
    return;
  }

  /// <summary>
  /// コレクション押下
  /// </summary>
	public void onClickBtnToCollections() {
    AppCtrl.sendAnalyticsLog("HOME", "COLLECTION", string.Empty);
    VALVINOR.SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(setAvatarTapData());
    m_headerCtrl.interactableHomeButtom(true);
    _avatarVoiceCtrl.stopSE();
    VALVINOR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc20Collections")._index);
    clearPopup();
    return;
  }

  /// <summary>
  /// ショップ押下
  /// </summary>
	public void onClickBtnToShop() {
    AppCtrl.sendAnalyticsLog("HOME", "SHOP", string.Empty);
    VALVINOR.SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(setAvatarTapData());
    m_headerCtrl.interactableHomeButtom(true);
    _avatarVoiceCtrl.stopSE();
    VALVINOR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc50Shop")._index);
    clearPopup();
    return;
  }

  /// <summary>
  /// 報酬ボタン押下
  /// </summary>
  public void onClickBtnToMovieDetailPopup()
  {
    // m_RewardType is passed in, but inside it is replaced by the ad readiness check.
    createMovieRewardPopup(m_RewardType);
    m_MovieRewardPopup.open();
  }

  /// <summary>
  /// インフォメーションとプレゼントをタップ
  /// </summary>
	public void onClickBtnToIFPTViewPopup(string iViewType) {
    // The list popup is created once and reused; later taps only reopen it with the requested view
    // type.
    if (m_IFPTViewPopup == null)
      createIFPTViewPopup();

    m_IFPTViewPopup.open(iViewType);
  }

  /// <summary>
  /// 未実装のお知らせ(文章のみ)詳細
  /// </summary>
  /// <param name="iTitle">イベントのタイトル</param>
  /// <param name="iLabelImg">イベントのラベル</param>
  /// <param name="iMessage">内容</param>
	public void onClickBtnToIFContentMessagePopup(Text iTitle, Image iLabelImg, string iMessage) {
    // The result replaces m_IFContentPopup; because no present image is passed, the information
    // layout is used.
    m_IFContentPopup = createContentPopup(m_IFContentPopup, m_UserId, iTitle.text, iLabelImg.sprite, string.Empty, string.Empty, 0, iMessage);
    m_IFContentPopup.open();
  }

  /// <summary>
  /// 未実装のお知らせ(URLを設定)詳細
  /// </summary>
  /// <param name="iURL">表示するURL</param>
  /// <param name="iTitle">イベントのタイトル</param>
  /// <param name="iLabelImg">イベントのラベル</param>
	public void onClickBtnToIFContentUrlPopup(string iURL, Text iTitle, Image iLabelImg) {
    // The builder does not open the popup, so it is opened here.
    createWebViewPopup(iURL, iTitle.text, iLabelImg.sprite);
    m_WebViewPopup.open();
  }

  /// <summary>
  /// 未実装のプレゼント詳細
  /// </summary>
  /// <param name="iBoxID">プレゼントボックスの Id</param>
  /// <param name="iTitle">プレゼントのタイトル</param>
  /// <param name="iImage">プレゼント受取のサムネイル画像</param>
  /// <param name="iDateStart">期限開始日時</param>
	public void onClickBtnToPTContentPopup(int iBoxID, Text iTitle, Image iImage, string iDateStart, string iType, string iName, int iNum, string iMessage) {
		// Passing the present image selects the present layout; iBoxID goes into the user id
		// position.
		m_PTContentPopup = createContentPopup(m_PTContentPopup, iBoxID, iTitle.text, null, iType, iName, iNum, iMessage, iImage.sprite);
		m_PTContentPopup.open();
	}

  /// <summary>
  /// プレゼント数によるポップアップの表示について
  /// </summary>
  public void onClickBtnToPTBulkPopup(int iPresentNum)
  {
    createPTBulkPopup(iPresentNum);
    m_PTBulkPopup.open();
  }


  /// <summary>
  /// 宝箱のポップアップ表示
  /// </summary>
  public void onClickBtnToChest() {
		// Stops any countdown started by setTimer before the chest popup is built.
		if (m_CountTimeCoroutine != null) {
			StopCoroutine(m_CountTimeCoroutine);
		}
		CommonDGPopupCtrl aTreasurePopup = createTreasureChestContentPopup();
		aTreasurePopup.open();
	}

  /// <summary>
  /// クッキング押下
  /// </summary>
	public void onClickBtnToCocking() {
    AppCtrl.sendAnalyticsLog("HOME", "COOK", string.Empty);
    VALVINOR.SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(setAvatarTapData());
    m_headerCtrl.interactableHomeButtom(true);
    _avatarVoiceCtrl.stopSE();
    VALVINOR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc30Cocking")._index);
    clearPopup();
    return;
  }
   
  /// <summary>
  /// クエスト画面へ遷移押下
  /// </summary>
  public void onClickBtnToSelectStage() {
    AppCtrl.sendAnalyticsLog("HOME", "STAGE", string.Empty);
    VALVINOR.SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(setAvatarTapData());
    m_headerCtrl.interactableHomeButtom(true);
    _avatarVoiceCtrl.stopSE();
    VALVINOR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc14SelectMap")._index);
    clearPopup();
    return;
  }

  /// <summary>
  /// プレゼント GetComponentにてよぶ設定
  /// </summary>
  public void setIFPTIcon() {
    // Uses the same condition as setInformation for mark index 1, so other components can refresh
    // this mark after changing the data.
    _objectObtainableMarkList[1].SetActive(m_informationDataCtrl.getInformationReleasable() || m_presentDataCtrl.getPresentReleasable());    // おしらせ・プレゼント情報
  }

  /// <summary>
  /// 入ってるやつすべて削除
  /// </summary>
	private void clearPopup() {
    // Removes every popup currently held by the shared popup controller.
    m_popupCtrl.deleteList();
  }

  //---アプリケーションが起動された場合
  void OnApplicationPause(bool iPauseStatus) {
    // ---画面が消えたらAPI回してデータの送信
    if (_avatar2DTap.getAvatarCount() > 0) {
      // Unity calls this with true on pause and false on resume; tap counts are sent in either
      // case when they are above zero.
      SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(setAvatarTapData());
    }

    // Data and marks are refreshed only when the app resumes.
    if (iPauseStatus == false) {
      StartCoroutine(checkCountUntilCancellation());
    }
  }
  /// <summary>
  /// 戻った画面でミッション、未実装お知らせを確認
  /// </summary>
  private IEnumerator checkCountUntilCancellation() {
    // Information data is not reloaded here, so mark 1 combines the earlier information flag with
    // the freshly loaded present flag.
    yield return m_presentDataCtrl.loadAsyc();
    yield return m_missionDataCtrl.getMissionList();
    _objectObtainableMarkList[0].SetActive(m_missionDataCtrl.getMissionReleasable());
    _objectObtainableMarkList[1].SetActive(m_informationDataCtrl.getInformationReleasable() || m_presentDataCtrl.getPresentReleasable());
    checkTreasure();
  }
}
