/*
 * Runs the loading scene: it loads a popup prefab, clears and re-reads the asset bundle manifest,
 * and downloads the avatar image bundle with no progress bar. It then starts NextToHome, which
 * downloads every bundle in the manifest with a progress display, waits one second and logs in.
 * Each download is skipped when PlayerPrefs already holds the manifest hash for that bundle, and
 * the hash is written back only after a download succeeds. A login result of 0 moves to Sc06Home;
 * any other code may show a popup whose OK button returns to Sc01Splash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VALVINOR;
using AssetBundles;
using UnityEngine.UI;

public class Sc04Loading : SceneBase
{

	// デバッグ用
	private const string AVTCODE = "AVT0000";

	public Sc04Loading() : base() { }

	/// <summary>
	/// Set in onInitialize and instantiated by createAPIResultPopup, so the login error popup can
	/// only be built after that load has finished.
	/// </summary>
	GameObject m_ResDetail = null;  // リソースポップアップ詳細

	/// <summary>
	/// Holds the only live error popup; each new popup destroys the previous one.
	/// </summary>
	CommonDGPopupCtrl m_ResPopup;   // リソースポップアップ

	/// <summary>
	/// Read from SceneCtrl on every access rather than cached.
	/// </summary>
	private PopupCtrl m_popupCtrl {
        get {
            return SceneCtrl.GetInstance()._sharedUI._popupCtrl;
        }
    }


    protected override void Awake()
	{
		base.Awake();
	}
	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		setDirty();

    }

	protected override IEnumerator onInitialize()
	{
		ResourceRequest request;
		// Loaded first, before any download, so the prefab is ready if login fails.
		request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonSubTitleDG);
		yield return request;
		m_ResDetail = request.asset as GameObject;

		// assetbundleマネージャーのクリア
		AssetBundleManager.ClearLoadedAssetBundles();
		// The manifest is re-read after the loaded bundles are cleared, because downloadAsync
		// reads _assetBundleManifest for hashes.
		yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
		yield return downloadFirstAssetsAsync();

		// Started as its own coroutine, so onInitialize ends without waiting for the full download
		// or the login.
		StartCoroutine(NextToHome());
		yield break;
	}

	protected override IEnumerator onTerminate()
	{
		return base.onTerminate();
	}

	IEnumerator loading()
	{
		int count = 0;
		int maxCount = 50;

		float check_time = Time.realtimeSinceStartup;
		while (check_time < 10.0f)
		{
			check_time = Time.realtimeSinceStartup - check_time;
			SceneCtrl.GetInstance().showDownloading(check_time, count, maxCount);
			yield return 0;
			count++;
		}
	}

	IEnumerator downloadFirstAssetsAsync()
	{
		// Unity stores asset bundle names in lower case, so the root path is lowered to match the
		// manifest entry.
		string[] firstAssets = { ResourcePath.avatar._avatarImagesRoot.ToLower() };
		yield return downloadAsync(firstAssets, true);
	}

	IEnumerator downloadAsync()
	{
		if (SceneCtrl.GetInstance()._assetBundleManifest == null)
		{
			yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
		}
		AssetBundleManifest manifest = SceneCtrl.GetInstance()._assetBundleManifest;

		// Passing false turns on the progress display and the language initialisation at the end.
		yield return downloadAsync(manifest.GetAllAssetBundles(), false);
		yield break;
	}

	IEnumerator downloadAsync(string[] iAssetBundles, bool iIsFirstAssests)
	{
		if (SceneCtrl.GetInstance()._assetBundleManifest == null)
		{
			yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
		}

		Dictionary<string, Hash128> requestList = new Dictionary<string, Hash128>();
		AssetBundleManifest manifest = SceneCtrl.GetInstance()._assetBundleManifest;

		// リクエストリストを作成する
		foreach (string assetBundle in iAssetBundles)
		{
			// This hash is both the cache version for the download and the value later saved in
			// PlayerPrefs under the bundle name.
			Hash128 hash = manifest.GetAssetBundleHash(assetBundle);
			if (PlayerPrefs.HasKey(assetBundle))
			{
				// A bundle is skipped when its saved string equals the current hash; a changed
				// hash in a new manifest makes it download again.
				if (PlayerPrefs.GetString(assetBundle).Equals(hash.ToString()))
				{
					continue;
				}

			}
			// 言語系
			if (assetBundle.Split('/')[0].Equals("Languages"))
			{
				// For a name such as "Languages/Japanese/text", the second path part must equal
				// AppCtrl.systemLanguage's name, or the bundle is left out.
				if (!assetBundle.Split('/')[1].Equals(AppCtrl.systemLanguage.ToString()))
				{
					continue;
				}
			}
			// Dictionary.Add throws if the same bundle name appears twice in iAssetBundles.
			requestList.Add(assetBundle, hash);
		}

		string url = string.Empty;
		int count = 0;
		foreach (var request in requestList)
		{
			// デバッグ用
			if (iIsFirstAssests)
			{
				Debug.Log(request.Key.ColorString(Color.red));
			}
			else
			{
				Debug.Log(request.Key.ColorString(Color.blue));

			}
			url = System.IO.Path.Combine(AssetBundleManager.BaseDownloadingURL, request.Key);
			// Unity returns the cached copy when one with this hash exists and downloads
			// otherwise.
			using (WWW www = WWW.LoadFromCacheOrDownload(url, request.Value))
			{
				float t = Time.time;
				// Waits up to 300 seconds of scaled game time, yielding once per frame.
				while ((Time.time - t) < 300f && !www.isDone)
				{
					if (!iIsFirstAssests)
					{
						// count is the index of the current bundle, so the display reads as bundle
						// count of requestList.Count plus that bundle's progress.
						SceneCtrl.GetInstance().showDownloading(www.progress, count, requestList.Count);
					}
					yield return www.progress;
				}
				// タイムアウト
				if (!www.isDone)
				{
					Debug.LogError("Download was timeout.");
				}
				else if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError(www.error);
				}
				else
				{
					// The hash is stored only after a successful download, so a bundle that timed
					// out or failed is requested again on the next run.
					PlayerPrefs.SetString(request.Key, request.Value.ToString());
				}
			}

			// Counts every bundle, whether it timed out, failed or succeeded.
			count++;
		}

		// 翻訳の初期化
		if (!iIsFirstAssests)
		{
			// Only the full download initialises translations and hides the display that it
			// opened.
			yield return SceneCtrl.GetInstance().initializeLanguageAsync();
			SceneCtrl.GetInstance().hideDownloading();
		}
	}

	void OnDisable()
	{
		// Hides the download display if the scene is disabled before downloadAsync reaches its own
		// hide call.
		SceneCtrl.GetInstance().hideDownloading();
	}

	IEnumerator NextToHome()
	{
		// リソースダウンロード
		yield return downloadAsync();

		yield return new WaitForSeconds(1.0f);

		// finishLogInCheck receives the login result code.
		yield return new UserDataCtrl().loginAsync(finishLogInCheck);
	}

	/// <summary>
	/// ログイン終了時の食うかどうかの画面遷移分岐
	/// </summary>
	public void finishLogInCheck(int iReturnCd)
    {
		// Any code other than 0 is a failure; the popup is not shown while SceneCtrl's
		// _processingFlag is set, but the log line is still written.
		if (iReturnCd != 0)
        {
			if (!SceneCtrl.GetInstance()._processingFlag)
            {
				createAPIResultPopup(iReturnCd);
			}

			new APILogger().Log("NotLogin!");
		}
		else
        {
			new APILogger().Log("Login");
			AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc06Home")._index);
		}
	}

	// リソースポップアップ作成
	private void createAPIResultPopup(int iResultType)
    {
		string popUpName = string.Empty;
		string subTitle = string.Empty;
		string messageText = string.Empty;
		string messageDetailText = string.Empty;
		float messagePanelSize = 0;

		// Only codes 1 and 9 set texts; any other code builds the popup with empty strings and a
		// panel height of 0.
		switch (iResultType)
        {
			case 1:	// 重複ログイン
				popUpName = "LostUserFinishDGPopup";
				subTitle = "引き継ぎ済みのデータ";
				messageText = string.Empty;
				messagePanelSize = 800f;
				messageDetailText = "このゲームデータは\n他端末に引き継ぎ済みです。\n使用する端末を変更する場合は、\n再度引き継ぎを行ってください。";
				break;
			case 9:    // ログイン不可
				popUpName = "UserLoginErrorFinishDGPopup";
				subTitle = "ログイン失敗";
				messageText = "ログインに失敗いたしました。";
				messagePanelSize = 750f;
				messageDetailText = "ゲームを再起動します。\nOKボタンを押してください。";
				break;
			default:
				break;
        }

		// ポップアップ
		if (m_ResPopup != null)
			Destroy(m_ResPopup.gameObject);
		m_ResPopup = Instantiate(m_ResDetail).GetComponent<CommonDGPopupCtrl>();
		m_ResPopup.name = popUpName;
		m_ResPopup.gameObject.GetComponent<CommonSubTitleDGPopupCtrl>().SubTitle = messageText;
		m_popupCtrl.setParent(m_ResPopup.transform);
		m_ResPopup.setPanel(new Vector2(-160, messagePanelSize));
		m_ResPopup.setMessage(new Vector2(0, 10), new Vector2(-100, -380));
		m_ResPopup.setCansel(false);
		m_ResPopup.setTitle(subTitle);
		m_ResPopup.setMessage(messageDetailText);
		m_ResPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
		m_ResPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_ResPopup.setMessageType(PopupBase.MessageType.Simple);
		m_ResPopup.setMessageArea(true);
		m_ResPopup.setMessageTxt(true);
		m_ResPopup.open();
		// OK sets _isFirst and restarts at the splash scene.
		m_ResPopup.setOnOKEvent(delegate ()
		{
			SceneCtrl.GetInstance()._isFirst = true;
			m_ResPopup.close();
			AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc01Splash")._index);
			return;
		});
		m_ResPopup.setOKButtonText("OK");

	}

	/*-------------------------------------------------------------------*/
	/* Privare Method                                                    */
	/*-------------------------------------------------------------------*/
	/*!
	 * @brief 常時DirtyさせておくことでPerformncd向上
	 * @param none
	 * @return none
	 */
	private void setDirty()
	{
		// Adds an Image child under this transform and destroys it; Destroy takes effect at the
		// end of the frame.
		GameObject go = new GameObject();
		go.transform.SetParent(transform);
		go.AddComponent<Image>();
		Destroy(go);
	}
}
