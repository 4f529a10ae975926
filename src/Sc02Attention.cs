/*
 * Shows the attention scene. onInitialize loads the shared popup prefab, while Start refreshes the
 * shared UI and starts a three-second timer. When the timer fires, the stored user decides the
 * path: no user triggers first-run setup, and a user with a zero id or an empty inquiry id or name
 * gets a cache warning popup. In every case the scene then changes to Sc03Title.
 */
using System.Collections;
using UnityEngine;

public class Sc02Attention : SceneBase
{
	GameObject m_PopupCommonDG;
	private CommonDGPopupCtrl m_PhoneCacheClearPopup = null;
	private bool m_SystemLimitFlag = false;

	public Sc02Attention() { }

	/// 機種依存初期化処理
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		// 共通UIの更新モーダルフラグ確認用に一度falseにする(受け取るまでは共通のローティングを出さない)
		SceneCtrl.Instance._sharedUI.setEnable(false);
		SceneCtrl.Instance._sharedUI.setEnable(true);

		StartCoroutine("NextToTitle");
	}

	/// 初期化処理実装メソッド
	protected override IEnumerator onInitialize()
	{
		// PopupAttentionCommon プレハブロード
		ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
		yield return request;

		m_PopupCommonDG = request.asset as GameObject;
	}




	/// 終了処理実装メソッド
	protected override IEnumerator onTerminate()
	{
		return base.onTerminate();
	}

	/// <summary>
	/// Returns to the splash scene, which restarts its three-second sequence.
	/// </summary>
	public void onClickBtn()
	{
		// 次のシーンに移る
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc01Splash")._index);
	}

	/// 注意事項ポップアップ表示
	private void errorPhoneCachePopup(TUserVEntity iUser)
	{

		// Only one warning popup exists at a time; an earlier one is destroyed before a new one is
		// made.
		if (m_PhoneCacheClearPopup != null)
		{
			Destroy(m_PhoneCacheClearPopup.gameObject);
		}

		// 注意事項ポップアップ(CommonTextPopup)をプレハブから生成
		m_PhoneCacheClearPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
		m_PhoneCacheClearPopup.name = "PhoneCacheDetail";
		m_PhoneCacheClearPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
		_popupCtrl.setParent(m_PhoneCacheClearPopup.transform);

		m_PhoneCacheClearPopup.setTitle("キャッシュデータ");
		m_PhoneCacheClearPopup.setPanel(new Vector2(-160, 700));
		m_PhoneCacheClearPopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));
		m_PhoneCacheClearPopup.setMessageTxt(true);
		m_PhoneCacheClearPopup.setMessage("端末にキャッシュデータが残っている可能性があります。\n下記の手順をお試しのうえ、\n再度アプリをインストールしてください。\n（１）アプリをアンインストール\n（２）端末のキャッシュクリアを行う\n（３）端末の再起動\n（４）アプリをインストール");
		m_PhoneCacheClearPopup.setCansel(false);
		m_PhoneCacheClearPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);

		// 注意事項ポップアップの表示
		m_PhoneCacheClearPopup.open();
	}

	/// 3秒待機
	private IEnumerator NextToTitle()
	{
		yield return new WaitForSeconds(3f);
		var user = new UserDataCtrl().getUser();

		//未登録から保存しない
		if (user == null)
		{
			//初回起動時の場合、初期化
			Sc03Title.Instance.setInitialActivation();
			yield return null;
		}
		else
		{
			//キャッシュデータ破損の場合、ポップアップ(改修時はサーバエラーへ変更)
			//正常起動
			if (user.user_id == 0 || user.inquiry_id == string.Empty || user.user_name == string.Empty)
			{
				this.errorPhoneCachePopup(user);
			}
		}
		// Reached on all three paths, including straight after the warning popup opens.
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc03Title")._index);
	}

	[SerializeField]
	private PopupCtrl _popupCtrl
	{
		// Read fresh from the shared UI on each access rather than kept by this scene.
		get { return SceneCtrl.Instance._sharedUI._popupCtrl; }
	}

}
