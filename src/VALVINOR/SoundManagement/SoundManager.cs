/*
 * Keeps pools of AudioSource components on its own GameObject: one looping BGM source, plus
 * fixed-size arrays for sound effects, voices and jingles, all created in initialize once the
 * singleton survives Awake. A play call takes the first idle source in its pool and returns it, or
 * returns null when every source is busy. Voices and jingles play through a coroutine that moves
 * the mixer to the "Voice" or "Jingle" snapshot while the clip plays and back to "Default"
 * afterwards, so the mixer must define those snapshots.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

namespace VALVINOR.SoundManagement {

[Serializable]
public class SoundManager : SingletonMonoBehaviour<SoundManager> {
	
	#region MEMBER_VARIABLE
	[SerializeField]	private AudioMixer	m_Mixer				= null;
	/// <summary>
	/// Pool sizes are set in the inspector; a size of 0 makes every play call of that kind return
	/// null.
	/// </summary>
	[SerializeField]	private int			m_MaxSESrouce		= 0;
	[SerializeField]	private int			m_MaxVoiceSource	= 0;
	[SerializeField]	private int			m_MaxJingleSource	= 0;
	
	private AudioListener	m_AudioListener	= null;
	private AudioSource		m_BGMSource		= null;
	private AudioSource[]	m_SESources 	= null;
	private AudioSource[]	m_VoiceSources 	= null;
	private AudioSource[]	m_JingleSources	= null;
	#endregion
	
	#region PUBLIC_METHOD
	protected override void initialize (){
		base.initialize();
		
		// BGM用の音源.
		m_BGMSource = gameObject.AddComponent<AudioSource>();
		m_BGMSource.spatialize = false;
		m_BGMSource.loop = true;
		// FindMatchingGroups(...)[0] throws if the mixer has no group matching "BGM"; the same
		// holds for "Jingle" below whenever the jingle pool is not empty.
		m_BGMSource.outputAudioMixerGroup = m_Mixer.FindMatchingGroups("BGM") [0];
		
		// SE用の音源確保.
		m_SESources = new AudioSource[m_MaxSESrouce];
		// SE and voice sources get no mixer group here, so they play through the default output.
		for(int i = 0; i < m_MaxSESrouce; ++i) {
			m_SESources[i] = gameObject.AddComponent<AudioSource>();
			m_SESources[i].spatialize = false;
			m_SESources[i].loop = false;
		}
		
		// Voice用の音源確保.
		m_VoiceSources = new AudioSource[m_MaxVoiceSource];
		for(int i = 0; i < m_MaxVoiceSource; ++i) {
			m_VoiceSources[i] = gameObject.AddComponent<AudioSource>();
			m_VoiceSources[i].spatialize = false;
			m_VoiceSources[i].loop = false;
		}
		
		// Jingle用音源確保.
		m_JingleSources = new AudioSource[m_MaxJingleSource];
		for(int i = 0; i < m_MaxJingleSource; ++i) {
			m_JingleSources[i] = gameObject.AddComponent<AudioSource>();
			m_JingleSources[i].spatialize = false;
			m_JingleSources[i].loop = false;
			m_JingleSources[i].outputAudioMixerGroup = m_Mixer.FindMatchingGroups("Jingle") [0];
		}
	}
	
	/// <summary>
	/// BGM用の音源を取得する.
	/// </summary>
	public AudioSource playBGM(string iAudioPath) {
		AudioClip aClip = Resources.Load<AudioClip>( iAudioPath );
		// Restarts only when the requested clip differs from the current one, so asking for the
		// track already playing leaves it running from where it is.
		if(m_BGMSource.clip == null || aClip != m_BGMSource.clip){
			m_BGMSource.clip  = Resources.Load<AudioClip>( iAudioPath );
			m_BGMSource.Play();
		}
		
		return m_BGMSource;
	}
	
	/// <summary>
	/// BGMのVolumeを設定.
	/// </summary>
	public void setBGMVolume(float iVolume) {
		m_BGMSource.volume = iVolume;
	}
	
	/// <summary>
	/// BGMを停止する.
	/// </summary>
	public void stopBGM() {
		m_BGMSource.Stop();
		// Clearing the clip makes the next playBGM start afresh, even for the same path.
		m_BGMSource.clip = null;
	}
	
	/// <summary>
	/// 渡されたサウンドを再生する.
	/// </summary>
	public AudioSource playSE(string iAudioPath) {
		// Returns null when all SE sources are busy, so callers must check the result before using
		// it.
		AudioSource aFreeSource = getFreeSESource();
		
		if(aFreeSource != null){
			aFreeSource.clip = Resources.Load<AudioClip>( iAudioPath );
			aFreeSource.Play();
		}
		
		return aFreeSource;
	}
	
	public AudioSource playSE(AudioClip iClip){
		AudioSource aFreeSource = getFreeSESource();
		
		if(aFreeSource != null){
			aFreeSource.clip = iClip;
			aFreeSource.Play();
		}
		
		return aFreeSource;
	}
	
	/// <summary>
	/// SEのVolumeを設定.
	/// </summary>
	public void setSEVolume(float iVolume) {
		for(int i = 0; i < m_SESources.Length; ++i) {
			m_SESources[i].volume = iVolume;
		}
	}
	#endregion
	
	#region PRIVATE_METHOD
	private AudioSource getFreeSESource() {
		for(int i = 0; i < m_SESources.Length; ++i) {
			// A source counts as free when it has no clip or has finished; the scan stops at the
			// first match, so low indices are reused first.
			if(m_SESources[i].clip == null || !m_SESources[i].isPlaying) {
				return m_SESources[i];
			}			
		}

		return null;
	}
	#endregion
	
	#region PUBLIC_METHOD(VOICE)
	/// <summary>
	/// 渡されたボイスを再生する.
	/// </summary>
	public AudioSource playVoice(string iAudioPath) {
		AudioSource aFreeSource = getFreeVoiceSource();
		
		if(aFreeSource != null){
			
			aFreeSource.clip = Resources.Load<AudioClip>( iAudioPath );
			
			// Passing the source's own volume keeps whatever setVoiceVolume last set.
			StartCoroutine( playVoiceSourceAsync(aFreeSource, aFreeSource.volume) );
			
		}
		
		return aFreeSource;
	}
	
	public AudioSource playVoice(string iAudioPath, float iVolume) {
		AudioSource aFreeSource = getFreeVoiceSource();
		
		if(aFreeSource != null){
			
			aFreeSource.clip = Resources.Load<AudioClip>( iAudioPath );
			
			// The given volume is written onto the pooled source and stays there for later plays
			// that reuse it.
			StartCoroutine( playVoiceSourceAsync(aFreeSource, iVolume) );
			
		}
		
		return aFreeSource;
	}
	
	public AudioSource playVoice(AudioClip iClip){
		AudioSource aFreeSource = getFreeVoiceSource();
		
		if(aFreeSource != null){
			
			aFreeSource.clip = iClip;
			
			StartCoroutine( playVoiceSourceAsync(aFreeSource, aFreeSource.volume) );
			
		}
		
		return aFreeSource;
	}
	
	private IEnumerator playVoiceSourceAsync(AudioSource iSource, float iVolume) {
		// 音を下げて再生.
        AudioMixerSnapshot aDefaultSnapshot	= m_Mixer.FindSnapshot("Default");
        AudioMixerSnapshot aVoiceSnapshot 	= m_Mixer.FindSnapshot("Voice");
		
		iSource.volume = iVolume;
		
		// Weights 0 and 1 blend fully to the Voice snapshot over 0.1 seconds before the clip
		// starts.
		m_Mixer.TransitionToSnapshots(
            new AudioMixerSnapshot[2]{aDefaultSnapshot, aVoiceSnapshot},
            new float[2]{0.0f, 1.0f},
			0.1f
		);
		iSource.Play();
		
		// 再生終了を待つ.
		while(iSource.isPlaying){
			// Checks once per frame until the source stops, then fades back to Default over 1
			// second.
			yield return 0;
		}
		
		// 通常状態に戻す.
		m_Mixer.TransitionToSnapshots(
			new AudioMixerSnapshot[2]{aVoiceSnapshot, aDefaultSnapshot},
            new float[2]{0.0f, 1.0f},
			1.0f
		);
	}
	
	/// <summary>
	/// Voice用のSEのVolumeを設定.
	/// </summary>
	public void setVoiceVolume(float iVolume) {
		// Applies to every voice source, playing or idle; a later playVoice with an explicit
		// volume overrides it for that source.
		for(int i = 0; i < m_VoiceSources.Length; ++i) {
			m_VoiceSources[i].volume = iVolume;
		}
	}
	
	private AudioSource getFreeVoiceSource() {
		for(int i = 0; i < m_VoiceSources.Length; ++i) {
			if(m_VoiceSources[i].clip == null || !m_VoiceSources[i].isPlaying) {
				return m_VoiceSources[i];
			}			
		}

		return null;
	}
	#endregion
	
	#region PUBLIC_METHOD(JINGLE)
	/// <summary>
	/// 渡されたジングルを再生する.
	/// </summary>
	public AudioSource playJingle(string iAudioPath) {
		AudioSource aFreeSource = getFreeJingleSource();
		
		if(aFreeSource != null){
			
			aFreeSource.clip = Resources.Load<AudioClip>( iAudioPath );
			
			StartCoroutine( playJingleSourceAsync(aFreeSource, aFreeSource.volume) );
			
		}
		
		return aFreeSource;
	}
	
	public AudioSource playJingle(string iAudioPath, float iVolume) {
		AudioSource aFreeSource = getFreeJingleSource();
		
		if(aFreeSource != null){
			
			aFreeSource.clip = Resources.Load<AudioClip>( iAudioPath );
			
			StartCoroutine( playJingleSourceAsync(aFreeSource, iVolume) );
			
		}
		
		return aFreeSource;
	}
	
	private IEnumerator playJingleSourceAsync(AudioSource iSource, float iVolume) {
		// 音を下げて再生.
        AudioMixerSnapshot aDefaultSnapshot	= m_Mixer.FindSnapshot("Default");
        AudioMixerSnapshot aJingleSnapshot 	= m_Mixer.FindSnapshot("Jingle");
		
		iSource.volume = iVolume;
		
		// Same ducking as for voices, but with the Jingle snapshot; the fade back below also takes
		// 1 second.
		m_Mixer.TransitionToSnapshots(
            new AudioMixerSnapshot[2]{aDefaultSnapshot, aJingleSnapshot},
            new float[2]{0.0f, 1.0f},
			0.1f
		);
		iSource.Play();
		
		// 再生終了を待つ.
		while(iSource.isPlaying){
			yield return 0;
		}
		
		// 通常状態に戻す.
		m_Mixer.TransitionToSnapshots(
			new AudioMixerSnapshot[2]{aJingleSnapshot, aDefaultSnapshot},
            new float[2]{0.0f, 1.0f},
			1.0f
		);
	}
	
	/// <summary>
	/// Jingle用のVolumeを設定.
	/// </summary>
	public void setJingleVolume(float iVolume) {
		for(int i = 0; i < m_JingleSources.Length; ++i) {
			m_JingleSources[i].volume = iVolume;
		}
	}
	
	private AudioSource getFreeJingleSource() {
		for(int i = 0; i < m_JingleSources.Length; ++i) {
			// Same first-free rule as the SE pool; returns null when every jingle source is busy.
			if(m_JingleSources[i].clip == null || !m_JingleSources[i].isPlaying) {
				return m_JingleSources[i];
			}			
		}

		return null;
	}
	#endregion
}

}
