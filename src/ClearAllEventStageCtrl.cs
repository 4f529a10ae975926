/// <summary>全てのイベントステージクリア演出のコントローラー</summary>
public class ClearAllEventStageCtrl : UnityEngine.MonoBehaviour
{
	#region デザイナーからの取得変数
	//-----------------------------------------------------------------------
	[UnityEngine.SerializeField]
	private UnityEngine.Animator m_Animator;							//!< アニメーターコンポーネント

	/// <summary>
	/// Used only during playAsync, which activates it and assigns the sprite but never deactivates
	/// it.
	/// </summary>
	[UnityEngine.SerializeField]
	private UnityEngine.UI.Image m_Avatar;								//!< クリアステージの進捗ステータスに合わせて表示するキャラクター

	//-----------------------------------------------------------------------
	#endregion

	#region メソッド
	#region Public
	/// <summary>全てのイベントステージクリア演出再生処理</summary>
	/// <returns>IEnumerator</returns>
	/// <param name="iAvatarImage">表示するキャラ画像</param>
	public System.Collections.IEnumerator playAsync(UnityEngine.Sprite iAvatarImage)
	{
		// イベントステージ演出のキャラ画像を表示
		this.m_Avatar.gameObject.SetActive(true);

		// ネットワークサークル/通常メニューを非表示
		VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI.setEnable(false);

		// クリアステージの進捗ステータスに合わせたキャラ画像をセット
		this.m_Avatar.sprite = iAvatarImage;

		// Plays the named state on layer 0; the wait loop below checks the same name.
		this.m_Animator.Play("ClearAllEventStage");

		// 遷移完了まで待機処理
		yield return 0;
		// The loop waits while the state is current or is the target of a transition, so the
		// shared UI returns only once the animator has left it. The single yield before the loop
		// lets Play take effect first. If the state never exits, the shared UI stays disabled.
		while (this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("ClearAllEventStage")
				|| this.m_Animator.GetNextAnimatorStateInfo(0).IsName("ClearAllEventStage"))
		{
			yield return 0;
		}

		// ネットワークサークル/通常メニューを再表示
		VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI.setEnable(true);
	}
	#endregion
	#endregion
}
