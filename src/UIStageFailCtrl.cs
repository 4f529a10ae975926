/*
 * Plays the game-over jingle and the GameOver animation; playAsync ends once the base layer is
 * neither in that state nor blending into it.
 */
using UnityEngine;
using System.Collections;
using VALVINOR.SoundManagement;

/// <summary>
/// ゲームオーバーコントローラー.
/// </summary>
public class UIStageFailCtrl : MonoBehaviour
{
	// フィールド:------------------------------------------------.

	[SerializeField]
	private Animator	m_Animator	= null;	// アニメーター.

	// 関数:------------------------------------------------------.

	/// <summary>
	/// 再生.
	/// </summary>
	public IEnumerator playAsync()
	{
		SoundManager soundMng = SoundManager.GetInstance();

		soundMng.playJingle( ResourcePath.audio._jingle._gameOver );

		this.m_Animator.Play( "GameOver" );
		// Animator.Play takes effect on the next update, so checking at once would still see the
		// old state.
		yield return 0;	// 問答無用で待機.

		while( this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("GameOver")
			  || this.m_Animator.GetNextAnimatorStateInfo(0).IsName("GameOver") ){
			yield return 0;	// フェード中は待機.
		}
	}
}
