/*
 * Boots the app and reacts to scene changes made through AppSceneManager. Update waits for the
 * splash screen to finish, then readStart runs the setup steps one after another and changes to
 * the first scene. OnEnable subscribes handlers: on start the current index is pushed on
 * m_SceneStack and the loading overlay is shown; on instantiation the scene is parented under
 * _sceneRoot; on finish the header and back buttons are set, the stack is trimmed and a tutorial
 * may start. m_IsBacked, set by enableIsBacked before a back move, stops the push and is cleared
 * at finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VALVINOR;
using VALVINOR.PlayerPrefsManagement;
using AssetBundles;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class SceneCtrl : SingletonMonoBehaviour<SceneCtrl> {
	public static SceneCtrl Instance { get { return GetInstance(); } }
	[Header("Components")]
	public string _firstSceneName;
	public Camera _uiCamera;
	public RectTransform _sceneRoot;
	public SharedUICtrl _sharedUI;
	public OverlayUICtrl _overlayUI;
	public Image _backGroundImage;
	public TutorialCtrl _tutorial;

	/// <summary>
	/// Target frame rate times the last frame's duration. For example, a target of 60 with
	/// deltaTime 1/30 gives 2.0, and running exactly at target gives 1.0.
	/// </summary>
	public float _fixTime { get { return Application.targetFrameRate * Time.deltaTime; } }
	public AssetBundleManifest _assetBundleManifest { get { return m_AssetBundleManifest; } }

	/// <summary>
	/// Indices of scenes to return to. It is created in initialize, pushed in onChangeSceneStarted,
	/// reset in onChangeSceneFinished and popped by popPrevScene.
	/// </summary>
	private Stack<int> m_SceneStack = null;
	/// <summary>
	/// Set by enableIsBacked before a back transition, so the start handler skips the push; the
	/// finish handler clears it again.
	/// </summary>
	private bool m_IsBacked = false;
	/// <summary>
	/// True on first access, or when set through _isFirst. While true, both scene handlers skip the
	/// loading overlay.
	/// </summary>
	private bool m_IsFirst = false;
	/// <summary>
	/// Keeps Update from starting readStart more than once.
	/// </summary>
	private bool m_SplashFinishFlag = false;

	private AssetBundleManifest m_AssetBundleManifest = null;
	/// <summary>
	/// Resolved through the singleton on every access, not cached.
	/// </summary>
	private FooterCtrl m_footerCtrl { get { return SceneCtrl.GetInstance()._sharedUI._footerCtrl; } }
	private PopupCtrl m_popupCtrl { get { return SceneCtrl.GetInstance()._sharedUI._popupCtrl; } }
	public bool _isFirst { set { m_IsFirst = value; } }

	public bool m_PopupNotDeleteFlag;

	/// <summary>
	/// True when there is no user record yet, or when tutorial_type is "0".
	/// </summary>
	public bool _isTutorial {
		get {
			var user = new UserDataCtrl().getUser();
			if(user == null){
				return true;
			}
			return user.tutorial_type.Equals("0");
		}
	}

	/// <summary>
	/// Tutorial step code. It is loaded from PlayerPrefs in initializeTutorialsAsync and advanced
	/// in the playTutorialAsync callback; empty means there is no further step.
	/// </summary>
	[SerializeField] private string m_CurrentTutorialCd;
	public string _currentTutorialCd { get { return m_CurrentTutorialCd; } set { m_CurrentTutorialCd = value; } }

	private bool m_ProcessingFlag;
	public bool _processingFlag { get { return m_ProcessingFlag; } set { m_ProcessingFlag = value; } }
	/// <summary>
	/// Latched to true by interruptChangeScene and never reset in this class, so tutorials can only
	/// start after that point.
	/// </summary>
	private bool m_IsReadyTutorial = false;

	private bool m_WasInitialized = false;
	public bool _wasInitialized { get { return m_WasInitialized; } }

	[ContextMenu("LoadFirstScene")]
	public void loadFirstScene() {
		if(string.IsNullOrEmpty(_firstSceneName)){
			_firstSceneName = SceneManager.GetActiveScene().name;
		}
		var buildScene = BuildScenes.instance.getBuildScene(_firstSceneName);
		GameObject tmpSceneInstance = null;
		tmpSceneInstance = Instantiate<GameObject>(Resources.Load<GameObject>(buildScene._resourcePath));
		tmpSceneInstance.transform.SetParent(_sceneRoot, false);
	}

	public void startLoading() {
		// The banner ad and back button are hidden while the overlay spins; stopLoading shows the
		// banner again only if the current scene uses the footer.
		m_footerCtrl.hideBannerAd();
		_sharedUI._backButtonCtrl.gameObject.SetActive(false);
		_overlayUI.startLoading();
	}

	public void stopLoading() {
		_sharedUI._backButtonCtrl.gameObject.SetActive(true);
		_overlayUI.stopLoading();
		var tmpAppSceneManager = AppSceneManager.GetInstance();
		var tSceneBase = tmpAppSceneManager.getCurrentSceneBase();
		if (tSceneBase._useFooter) {
			m_footerCtrl.showBannerAd();
		}
	}

	public void showDownloading(float iFill, int iCurrentNo, int iMaxNo) {
		_overlayUI._downloading.gameObject.SetActive(true);
		// For example, 0.5, 3, 10 shows a half-filled bar for item 3 of 10.
		_overlayUI._downloading.setProgress(iFill, iCurrentNo, iMaxNo);
	}

	public void hideDownloading() {
		_overlayUI._downloading.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns the last pushed index. On an empty stack it falls back to the home scene's index, or
	/// 1 if home is not registered.
	/// </summary>
	public int popPrevScene() { 
		if (m_SceneStack.Count > 0) {
			return m_SceneStack.Pop();
		}
		// スタックが空だったら強制的にホーム画面を戻り先にする
		var tHome = BuildScenes.instance.getBuildScene("Sc06Home");
		return tHome != null ? tHome._index : 1;
	}
	public void enableIsBacked() { m_IsBacked = true; }

	private void OnEnable() {
		// Registers nothing if the manager does not exist yet. OnDisable removes the same four
		// handlers, so re-enabling does not register them twice.
		var tmpAppSceneManager = AppSceneManager.GetInstance();
		if (tmpAppSceneManager != null) {
			tmpAppSceneManager.addOnChangeSceneStarted(onChangeSceneStarted);
			tmpAppSceneManager.addOnSceneInstantiated(onSceneInstantiated);
			tmpAppSceneManager.addOnChangeSceneFinished(onChangeSceneFinished);
			tmpAppSceneManager.addInterruptChangeScene(interruptChangeScene);
		}
	}
	private void OnDisable() {
		var tmpAppSceneManager = AppSceneManager.GetInstance();
		if (tmpAppSceneManager != null) {
			tmpAppSceneManager.removeOnChangeSceneStarted(onChangeSceneStarted);
			tmpAppSceneManager.removeOnSceneInstantiated(onSceneInstantiated);
			tmpAppSceneManager.removeOnChangeSceneFinished(onChangeSceneFinished);
			tmpAppSceneManager.removeInterruptChangeScene(interruptChangeScene);
		}
	}

	protected override void initialize() {
		base.initialize();
		// popPrevScene and the scene handlers rely on this stack existing.
		m_SceneStack = new Stack<int>();
		// ログイン無効フラグ初期化
		Sc03Title.Instance.resetLogIn();

		RequestUnavailableCtrl.Instance._sceneCtrl = this.gameObject;
		_tutorial.setActive(false);
	}

	/// <summary>非同期処理を開始</summary>
	private IEnumerator readStart() {
		// プレイヤーPrefのデータが1件もなかったら初回アクセスだとみなす
		if (!SaveData.GetInstance().get(Sc03Title.Instance._prefix, Sc03Title.Instance._keyL, false)) {
			// The login key reads false by default when it was never saved.
			m_IsFirst = true;
		}

		// 初期化
		yield return getBaseURLsAsync();
		yield return execStageInterruptedDataAsync();
		yield return initializeAssetBundlesAsync();
		yield return initializeLanguageAsync();
		yield return initializeVoiceAsync();
		yield return initializeVoiceListAsync();
		yield return initializeTutorialsAsync();

		if(string.IsNullOrEmpty(_firstSceneName)){
			_firstSceneName = SceneManager.GetActiveScene().name;
		}
		var tmpSceneMgr = AppSceneManager.GetInstance();
		var firstScene = BuildScenes.instance.getBuildScene(_firstSceneName);
		// Any scene already under the manager is destroyed first, so two scenes do not coexist
		// under _sceneRoot.
		if (tmpSceneMgr.getCurrentSceneBase() != null) {
			Destroy(tmpSceneMgr.getCurrentSceneBase().gameObject);
		}
		tmpSceneMgr.changeScene(firstScene._index);
		m_WasInitialized = true;
	}

	/// <summary>シーンの変更が始まる時受け取る</summary>
	private void onChangeSceneStarted(SceneBase iScene) {

		// リセットアクセス このタイミングじゃない場合は野良とかでやる
		if(SceneCtrl.GetInstance()._sharedUI._objectClickWall.activeSelf){
			SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(false);
		}

		// 戻る以外のシーン移動の場合に現在のシーンを保存する 自分自身に移動するシーンは保存しない
		if (iScene != null && !m_IsBacked) {
			// Saves the index being left before it changes. A null target pushes nothing.
			m_SceneStack.Push(AppSceneManager.GetInstance().getCurrentScene());
		}

		if (!m_IsFirst) {
			// ローディング開始
			startLoading();
		}

		// WebViewが残っていたら削除
		var tWebview = GameObject.FindGameObjectWithTag("WebView");
		// A leftover object tagged WebView would otherwise stay over the new scene.
		if(tWebview != null) {
			Destroy(tWebview.gameObject);
		}
	}

	private void onSceneInstantiated(SceneBase iScene) {
		AppCtrl.sendAnalyticsLog("SCENE", iScene.GetType().ToString(), string.Empty);
		iScene.transform.SetParent(_sceneRoot, false);
	}

	private void onChangeSceneFinished(SceneBase scene) {
		if (!m_IsFirst) {
			// ローディング終了
			stopLoading();
		}


		// ホームボタンは条件によって非活性/活性する
		_sharedUI._headerCtrl.interactableHomeButtom(!(scene.GetType() == typeof(Sc06Home)));

		// 戻るボタンの設定
		if(scene.GetType () == typeof(Sc10SelectStage)){
			_sharedUI._backButtonCtrl.setEnable(true);
		}else if (!AppSceneManager.GetInstance().getCurrentSceneBase()._useSceneLabel) {
			_sharedUI._backButtonCtrl.setEnable(false);
		} else {
			_sharedUI._backButtonCtrl.setEnable(true);
			_sharedUI._backButtonCtrl.setBackScene(AppSceneManager.GetInstance().getCurrentSceneBase()._localizedSceneLabel.getValue());
		}

		// 戻る以外のシーン移動の場合
		if (!m_IsBacked) {
			var currSceneIndex = AppSceneManager.GetInstance().getCurrentScene();
			var homeSceneIndex = BuildScenes.instance.getBuildScene("Sc06Home");
			if (homeSceneIndex == null || currSceneIndex == homeSceneIndex._index) {
				m_SceneStack.Clear();
			} else if (!string.IsNullOrEmpty(scene._backScene) && scene._backScene != "Default") {
				m_SceneStack.Clear();
				m_SceneStack.Push(BuildScenes.instance.getBuildScene(scene._backScene)._index);
			}
		} else {
			// A back move only resets the flag, so the next forward move pushes again.
			m_IsBacked = false;
		}

		// チュートリアル画面以外から遷移してきた場合はチュートリアル画面を非表示
		var currentTutorialData = new TutorialDataCtrl().getTutorial(m_CurrentTutorialCd);
		// A tutorial plays only if readiness is latched, the scene is not Sc11Stage, the user is
		// still in the tutorial, the current step's record exists and the current scene matches
		// that step's scene_name.
		if (m_IsReadyTutorial && scene.GetType () != typeof(Sc11Stage) && _isTutorial && currentTutorialData != null && AppSceneManager.GetInstance().getCurrentScene() == BuildScenes.instance.getBuildScene(currentTutorialData.scene_name)._index) {
			playTutorial();
		} else {
			_tutorial.setActive(false);
		}
	}

	private int interruptChangeScene(int sceneIdx) {
		var tmpScene = BuildScenes.instance.getBuildScene(sceneIdx);

		// チュートリアル済みフラグを管理
		var myInfo = new UserDataCtrl().getUser();
		// The index is returned unchanged; this hook only latches readiness once a tutorial_type
		// "0" user moves to a scene at or above home's index.
		if (!m_IsReadyTutorial && myInfo != null && myInfo.tutorial_type.Equals("0") && tmpScene._index >= BuildScenes.instance.getBuildScene("Sc06Home")._index) {
			m_IsReadyTutorial = true;
		}

		return sceneIdx;
	}

	public void playTutorial() {
		StartCoroutine(playTutorialAsync());
	}

	public IEnumerator playTutorialAsync() {
		if (string.IsNullOrEmpty(m_CurrentTutorialCd)) {
			yield break;
		}

		var currScene = AppSceneManager.GetInstance().getCurrentScene();
		// Progress is saved on every scene except the stage scene.
		if (currScene != BuildScenes.instance.getBuildScene("Sc11Stage")._index) {
			// ステージ画面以外なら保存
			yield return _tutorial.saveCurrentTutorialCdAsync(m_CurrentTutorialCd);
		}


		var toNext = false;
		// The callback first moves m_CurrentTutorialCd to the next step (or empty), then acts on
		// the finished step's action_type. "1" chains the next step after the UI closes, "2" just
		// ends, "3" clears popups and changes to the next step's scene, where the finish handler
		// can start it, and "9" clears popups and goes home.
		yield return _tutorial.playTutorialAsync(m_CurrentTutorialCd, (arg) => {
			var tTutorialDataCtrl = new TutorialDataCtrl();
			var nextCd = tTutorialDataCtrl.getNextTutorialCd(m_CurrentTutorialCd);
			var prevTutorial = tTutorialDataCtrl.getTutorial(m_CurrentTutorialCd);
			var nextTutorial = tTutorialDataCtrl.getTutorial(nextCd);
			m_CurrentTutorialCd = nextTutorial == null ? string.Empty : nextTutorial.tutorial_cd;
			if (prevTutorial.action_type.Equals("1")) {
				// 画面を動かさないで自動送り
				toNext = true;
			} else if (prevTutorial.action_type.Equals("2")) {
				// 画面を動かさないで次へボタン押下
				// 何もせず終了させる
			} else if (prevTutorial.action_type.Equals("3")) {
				// シーン遷移を伴う次へボタン押下
				_sharedUI._popupCtrl.deleteList ();
				AppSceneManager.GetInstance()
					.changeScene(BuildScenes.instance.getBuildScene(nextTutorial.scene_name)._index);

			// homeH
			}else if (prevTutorial.action_type.Equals("9")) {
				_sharedUI._popupCtrl.deleteList ();
				AppSceneManager.GetInstance()
					.changeScene(BuildScenes.instance.getBuildScene("Sc06Home")._index);

			}
		});

		// Waits frame by frame until the tutorial UI closes before deciding whether to chain.
		while(_tutorial.isActive()) {
			yield return 0;
		}

		if (toNext) {
			// Replays with the already advanced code; an empty code ends the chain.
			yield return playTutorialAsync();
		}
	}

	void Update() {

		// スプラッシュの終了検出
		if (!m_SplashFinishFlag) {
			// Setup starts only after the splash screen finishes.
			if (SplashScreen.isFinished) {
				StartCoroutine(readStart());
				m_SplashFinishFlag = true;
			}
		}
	}

	/* ---------------------------------線----------------------------------- */

	public IEnumerator initializeAssetBundlesAsync() {
		// Set the here map file.
		// WebPlayer: file location is the domain root.
		// Standalone: Use relative location to path "AssetBundle".
		AssetBundleManager.SetSourceAssetBundleURL(AppCtrl.assetBundlePath);

		// Initialize AssetBundleManifest which loads the AssetBundleManifest object.
		var request = AssetBundleManager.Initialize();
		yield return request;
		m_AssetBundleManifest = request.GetAsset<AssetBundleManifest>();

		// When the manifest fails, an error is shown and the coroutine polls every frame until the
		// user picks retry or exit. Retry waits 3 unscaled seconds and runs this whole step again.
		if (m_AssetBundleManifest == null) {
			// miss ダウンロードエラー
			var requestError = new RequestErrorCtrl();
			requestError.execError("Couldn't load AssetBundleManifest");
			while (!RequestErrorCtrl._allowRetry && !RequestErrorCtrl._allowExit) {
				yield return 0;
			}

			if (RequestErrorCtrl._allowRetry) {
				yield return new WaitForSecondsRealtime(3);
				yield return initializeAssetBundlesAsync();
			} else {
				yield break;
			}
		}
	}

	public IEnumerator initializeLanguageAsync() {
		// Japanese
		yield return loadJapaneseLangDataAsync();
	}

	//ボイスデータをピン止め
	public IEnumerator initializeVoiceAsync() {
		// VoiceData ボイスデータ
		yield return loadVoiceDataAsync();
	}
	public IEnumerator initializeVoiceListAsync() {
		// VoiceListData ボイスリストデータ
		yield return loadVoiceListDataAsync();
	}

	/// <summary>
	/// Loads from Resources rather than bundles. The text is stored under the current system
	/// language's key.
	/// </summary>
	private IEnumerator loadJapaneseLangDataAsync() {
		var request = Resources.LoadAsync<TextAsset>(string.Format(ResourcePath.localizeAsset._stringFile,
			                                           "Japanese"));
		yield return  request;
		StringData.setLanguageData(AppCtrl.systemLanguage.ToString(), request.asset as TextAsset);

	}

	private IEnumerator loadLangDataAsync(string iLanguage) {
		var request = AssetBundleManager.LoadAssetAsync<TextAsset>(string.Format(ResourcePath.localizeAsset._stringFile,
			                                                            iLanguage));
		yield return request;
		StringData.setLanguageData(AppCtrl.systemLanguage.ToString(), request.GetAsset<TextAsset>());
	}

	private IEnumerator loadVoiceDataAsync() {
		var request = AssetBundleManager.LoadAssetAsync<TextAsset>(string.Format(ResourcePath.avatar._avatarVoiceRoot));
		yield return request;
		VoiceData.setVoiceData(request.GetAsset<TextAsset>());
	}
	private IEnumerator loadVoiceListDataAsync() {

		var request = AssetBundleManager.LoadAssetAsync<TextAsset>(string.Format(ResourcePath.voice._voiceTextRoot));
		yield return request;
		VoiceListData.setVoiceListData(request.GetAsset<TextAsset>());
	}

	private IEnumerator initializeTutorialsAsync() {
		// ユーザにセットされたチュートリアル進捗を読み込む
		m_CurrentTutorialCd = PlayerPrefs.GetString("CurrentTutorialCd", "TT001");

		// 特別な分岐と先読み
		// 【1】仕様上、復帰のタイミングを特定するためにTT206（ステージ勝利時利益表示）のタイミングで既にAVT0002が付与$されている想定
		// 【1～3】AVT0002を拾い、AVT0002を持っていたらTT210（プレミアムの良いところ説明とボタンの説明）へ進む
		if (m_CurrentTutorialCd.Equals("TT206")) {
			var dataCtrl = new UserAvatarDataCtrl();
			yield return dataCtrl.loadAsyc(new UserDataCtrl().getUser().user_id);
			if (dataCtrl.getMyAvatar().Select(arg => arg.avatar_cd).Contains("AVT0002")) {
				m_CurrentTutorialCd = "TT210";
			}
		}
		// ※通常フローだと[TT210][TT211][TT212]を飛ばして[TT213]に進むため、以下の流れを担うようにしている
		// 【3】プレミアムアバター獲得の可能性及び分岐があるので、[チュートリアル最新ver]TT210に戻す
		// 【4】「TT213」以降のチュートリアルもAVT0002が付与されていれば見ないで済む
		// 【1～4】「最後にAVT0002を確認したタイミングから[TT213]の後ろに自動ですすめていく」という仕様に対応
		if (m_CurrentTutorialCd.Equals("TT210")) {
			var dataCtrl = new UserAvatarDataCtrl();
			yield return dataCtrl.loadAsyc(new UserDataCtrl().getUser().user_id);
			if (!dataCtrl.getMyAvatar().Select(arg => arg.avatar_cd).Contains("AVT0002")) {
				m_CurrentTutorialCd = "TT206";
			}
		}

		// チュートリアルの先読み
		_tutorial.initialize();
		yield break;
	}

	private IEnumerator getBaseURLsAsync() {
		// サーバー情報保持テーブルの更新
		yield return new SystemDataCtrl().getBaseURLsAsync();

		// baseURLのリストを取得
		AppCtrl.registerURLList(new SystemDataCtrl().getBaseURLList ());
	}

	IEnumerator execStageInterruptedDataAsync() {
		var hasInterrupted = StageInterruptedData.hasInterrupted();
		if (hasInterrupted) {
			var interruptedData = StageInterruptedData.load();

			// ブースターを集計
			var boostsDict = new Dictionary<string, int>();
			if (interruptedData != null) {
				// Counts boosts by item_cd; for example, entries A, A, B give {A:2, B:1}.
				foreach (var item in interruptedData._usedBoosts) {
					var tUserItemBoostVEntity = ScriptableObject.CreateInstance<TUserItemBoostVEntity>();
					JsonUtility.FromJsonOverwrite(item, tUserItemBoostVEntity);
					if (!boostsDict.ContainsKey(tUserItemBoostVEntity.item_cd)) {
						boostsDict.Add(tUserItemBoostVEntity.item_cd, 1);
					} else {
						boostsDict[tUserItemBoostVEntity.item_cd] += 1;
					}
				}
			}

			// The result is sent only for a positive stage id, with type "1", zero values and the
			// boost counts.
			if (interruptedData != null && interruptedData._stageId > 0) {
				// ステージを異常終了していたら中断にしてリザルト情報を送信
				yield return new ResultDataCtrl().sendResultDataAsync(
					"1", 
					interruptedData._stageId, 
					0, 
					0, 
					new Dictionary<string, int>() { }, 
					string.Empty, 
					boostsDict);
			}

			// The record is deleted once handled, so it is processed on only one start.
			StageInterruptedData.delete();
		}
	}
}
