/*
 * Shows a talking face in the stage header. Each playOn...Async method picks a random entry from
 * its serialized voice list and hands it to playFaceAsync. playFaceAsync loads the voice clip from
 * an asset bundle, plays it as a sound effect, shows the entry's text in a tilted label and
 * animates the mouth for two seconds. The face animator's IsTalking flag is shared state that
 * drops any request arriving while it is set, rather than queuing it. initializeAsync clears the
 * flag and hides the label.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using AssetBundles;
using VALVINOR.SoundManagement;

public class UIFaceCtrl : MonoBehaviour {
	/// <summary>
	/// Pairs a voice code, used as the clip name under the voices root, with the text shown while
	/// that clip plays.
	/// </summary>
	[System.Serializable]
	public struct GudeVoiceData {
		[SerializeField]
		private string m_VoiceCd;
		public string _voiceCd { get { return m_VoiceCd; } }
		[SerializeField]
		private string m_Text;
		public string _text { get { return m_Text; } }
	}
	[SerializeField]
	private Animator m_FaceTextAnimator = null;
	[SerializeField]
	private Text m_FaceText = null;
	[SerializeField]
	private RectTransform m_FaceTextPivot = null;
	[SerializeField]
	private GudeVoiceData[] m_OnGameStartVoices = null;
	[SerializeField]
	private GudeVoiceData[] m_OnJumpVoices = null;
	[SerializeField]
	private GudeVoiceData[] m_OnDamagedVoices = null;
	[SerializeField]
	private GudeVoiceData[] m_OnTimeUppingVoices = null;
	[SerializeField]
	private GudeVoiceData[] m_OnTimeUppedVoices = null;
	[SerializeField]
	private GudeVoiceData[] m_OnGoalVoices = null;

	[SerializeField]
	private Animator m_FaceAnimator = null;

	public IEnumerator initializeAsync() {
		m_FaceAnimator.SetBool ("IsTalking", false);
		m_FaceTextAnimator.gameObject.SetActive (false);
		yield break;
	}
	private IEnumerator loadAssetsAsync() {
		var request = AssetBundleManager.LoadAssetAsync<GameObject> (ResourcePath.stage._headerFace);
		yield return request;
		var instance = Instantiate (request.GetAsset<GameObject> ());
		instance.transform.SetParent (transform, false);
		m_FaceAnimator = instance.GetComponent<Animator>();
	}
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so the result is 0 to Length - 1;
	/// an empty array throws an index exception.
	/// </summary>
	private UIFaceCtrl.GudeVoiceData getRandomText(UIFaceCtrl.GudeVoiceData[] iVoices) {
		return iVoices [Random.Range (0, iVoices.Length)];
	}
	public IEnumerator playOnGameStartTextAsync() {
		return playFaceAsync (getRandomText (m_OnGameStartVoices));
	}
	public IEnumerator playOnJumpTextAsync() {
		return playFaceAsync (getRandomText (m_OnJumpVoices));
	}
	public IEnumerator playOnDamagedTextAsync() {
		return playFaceAsync (getRandomText (m_OnDamagedVoices));
	}
	public IEnumerator playOnTimeUppingTextAsync() {
		return playFaceAsync (getRandomText (m_OnTimeUppingVoices));
	}
	public IEnumerator playOnTimeUppedTextAsync() {
		return playFaceAsync (getRandomText (m_OnTimeUppedVoices));
	}
	public IEnumerator playOnGoalTextAsync() {
		return playFaceAsync (getRandomText (m_OnGoalVoices));
	}
	private IEnumerator playFaceAsync(UIFaceCtrl.GudeVoiceData iVoiceData) {
		// A request made while a line is still playing ends immediately without doing anything.
		if (m_FaceAnimator.GetBool ("IsTalking")) {
			yield break;
		}
		var request = AssetBundleManager.LoadAssetAsync<AudioClip> (Path.Combine (ResourcePath.audio._voice._voicesRoot, iVoiceData._voiceCd));
		yield return request;
		// Rotates the label around the z axis by a random angle between -15 and 15 degrees for
		// each line.
		m_FaceTextPivot.localEulerAngles = Vector3.forward * Random.Range (-15f, 15f);
		SoundManager.GetInstance ().playSE (request.GetAsset<AudioClip> ());
		m_FaceText.text = iVoiceData._text;

		m_FaceTextAnimator.gameObject.SetActive (true);
		m_FaceTextAnimator.Play ("FaceText");
		m_FaceAnimator.SetBool ("IsTalking", true);
		m_FaceAnimator.Play ("Gtama_Mouth");
		// The mouth animation and the label stay up for a fixed two seconds regardless of the
		// clip's length. Afterwards the face returns to Default and the flag is cleared, so the
		// next line can play.
		yield return new WaitForSeconds (2);
		m_FaceAnimator.Play ("Default");
		m_FaceAnimator.SetBool ("IsTalking", false);
		m_FaceTextAnimator.gameObject.SetActive (false);
	}

}
