/*
 * Handles taps on the 3D avatar. Each accepted tap plays a sound, restarts the model's Tremble
 * animation and counts toward a voice line. After a tap, further taps are ignored for iCountTime
 * seconds. Update runs that timer and samples the voice UI animator state that OnClickButton
 * checks later.
 */
using UnityEngine;

// Var9000_User_Avatar
public class AvatarTapCtrl : MonoBehaviour {
	
	private AnimatorStateInfo m_AnimatorState;
	public GameObject m_animObject;

	[SerializeField] private PlaySoundEffectEvent _playSoundEffectEvent = null;
	[SerializeField] private AvatarVoiceCtrl _avatarVoiceCtrl = null;
	[SerializeField] private Animator _uiVoiceAnimator = null;

	[Header("3DTapTime")]
	private bool isPushReloadButton = false;
	private float iWaitTime = 0.0f;
	[Space(10)]
	public float iCountTime = 0.0f;

	[Header("TapCount")]
	private int m_Count = 0;

	[Header ("VoiceCount")]
	[SerializeField] private int m_VoiceTapCount;
	[SerializeField] private int m_VoiceTapMax;

	void Awake(){
		iWaitTime = iCountTime;
		m_Count = 0;
		m_VoiceTapCount = 0;
		// This overrides any serialized value; setAvatarAnimTap can change it afterwards.
		m_VoiceTapMax = 7;
	}

	void Update()
	{
		m_AnimatorState = _uiVoiceAnimator.GetCurrentAnimatorStateInfo(0);
		if (m_AnimatorState.IsName ("Base Layer.VoiceText_Idle")) {
			_avatarVoiceCtrl.resetAvatarVoiceSkip ();			
		}

		if (isPushReloadButton) {
			iWaitTime -= Time.deltaTime;
			if (iWaitTime < 0) {
				isPushReloadButton = false;
			}
		}
	}

	public void setAnimObject(GameObject iGameObject) {
		m_animObject = iGameObject;
	}

	public void OnClickButton()
	{
		// タップ時の処理
		if (isPushReloadButton) {
			return;
		}

		isPushReloadButton = true;
		_playSoundEffectEvent.play ();
		// Requires an earlier setAnimObject call with a model that has an Animator among its
		// children.
		var animator = m_animObject.GetComponentInChildren<Animator>();

		// animatorComponentのバインド設定をリセット
		animator.Rebind();
		animator.Play ("Tremble");
		m_Count++;

	// [VOICE]
	// 待機中に一定時間クリックしていたらエイリアの音声テキストが流れる
	// 音声テキストが流れている間はVoice時間もテキスト終了時間同様にリセットされる

		if (m_AnimatorState.IsName("Base Layer.VoiceText_Idle")) {
			// Only taps made while the voice text is idle are counted. With a max of 7, the eighth
			// such tap in a row resets the count and starts the voice text, and a tap in any other
			// state resets the count to 0.
			if (m_VoiceTapCount >= m_VoiceTapMax) {
				m_VoiceTapCount = 0;
				StartCoroutine(_avatarVoiceCtrl.setAvatarVoiceTxt ());
			} else {
				m_VoiceTapCount++;
			}
		} else {
			m_VoiceTapCount = 0;
		}
		
		iWaitTime = iCountTime;
	}
	public int getAvatarCount()
	{
		return m_Count;
	}
	public void clearAvatarCount()
	{
		m_Count = 0;
		m_VoiceTapCount = 0;
	}

	public void setAvatarAnimTap(int iAnimTap)
	{
		m_VoiceTapMax = iAnimTap;
	}
}
