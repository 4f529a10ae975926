/*
 * Plays the game-clear jingle and the GameClear animation. As a coroutine, it finishes only after
 * the animator's base layer has left that state.
 */
using UnityEngine;
using System.Collections;
using VALVINOR.SoundManagement;

public class UIStageClearCtrl : MonoBehaviour {
	[SerializeField]
	private Animator m_Animator = null;

	public IEnumerator playAsync() {
		SoundManager soundPlayer = SoundManager.GetInstance();
		{
			var path = ResourcePath.audio;
			soundPlayer.playJingle(path._jingle._gameClear);
		}

		m_Animator.Play ("GameClear");
		// Waiting one frame lets the animator enter GameClear first. The loop then continues while
		// GameClear is either the current state or the target of a transition on layer 0.
		yield return 0;
		while (m_Animator.GetCurrentAnimatorStateInfo (0).IsName ("GameClear") || m_Animator.GetNextAnimatorStateInfo (0).IsName ("GameClear")) {
			yield return 0;
		}
	}
}
