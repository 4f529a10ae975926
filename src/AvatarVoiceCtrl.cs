/*
 * Loads an avatar's voice clips and subtitle texts, then plays one at random along with a matching
 * text animation. The public setAvatarVoice(string) stores the avatar code and looks up its voice
 * codes. For each code in order, it loads the clip from an asset bundle and formats its text into
 * the same slot index. setAvatarVoiceTxt must run after that loading: it picks a filled slot
 * different from the previous one, shows its text, drives the animator and plays the clip half a
 * second later. The AudioSource from that playback is kept so stopSE can halt it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using VALVINOR;
using VALVINOR.SoundManagement;
using System.IO;

public class AvatarVoiceCtrl : MonoBehaviour {

    string m_avatarCD;
    AudioSource m_audioSource;

    [Header("Voice")]
    //アバターの演出.
    [SerializeField]
    Animator m_anim;
    [SerializeField]
    AnimationState m_animationState;
    //アバターのテキスト.
    [SerializeField]
    Text m_voiceText;

    /// <summary>
    /// Three parallel slots: the text and clip at the same index belong to the same voice code, so
    /// a list of more than three codes hits IndexOutOfRangeException on the fourth.
    /// </summary>
    string[] m_avatarSoundTxt = new string[3];
    AudioClip[] m_avatarSound = new AudioClip[3];

    [Header("AvatarVoice")]
    //アバターボイス最初ランダム防止.
    int m_soundFirstCnt = -1;

    IEnumerator setVoice(int iCount, string voiceCd){
        ResourcePath.Audio _audioObject = ResourcePath.audio;

        AssetBundleLoadAssetOperation _voice = AssetBundleManager.LoadAssetAsync<AudioClip>(Path.Combine (_audioObject._voice._voicesRoot, voiceCd));
        yield return _voice;

        AudioClip _WorkVoice = _voice.GetAsset<AudioClip>();
        yield return _WorkVoice;
        m_avatarSound[iCount] = _WorkVoice;     
    }//setVoice

    IEnumerator setAvatarVoice(){

        List<string> _soundMax = VoiceData.getStringValue(m_avatarCD);

        yield return setAvatarVoiceData(_soundMax);
    }//setAvatarVoice


    IEnumerator setAvatarVoiceData(List<string> iVoice){

        for(int i=0; i < iVoice.Count; i++){
            yield return setVoice(i, iVoice[i]);
            setAvatarText(i,iVoice[i]);
        }

    }

    void setAvatarText(int iCount, string iVoiceCD){

        string _voiceTxt = VoiceListData.getStringValue(iVoiceCD);
        // Replaces the first literal two-character "/n" with a real newline. For example, with
        // "Hello/nWorld" idx is 5, and the parts "Hello" and "World" are joined as "Hello\nWorld".
        // Any later occurrences stay as typed.
        string searchStr = "/n";

        int idx = _voiceTxt.IndexOf(searchStr);
        if (idx != -1){

            string wTxt = _voiceTxt.Substring(0, idx);
            string wTxt2 = _voiceTxt.Substring(idx + 2);
            m_avatarSoundTxt[iCount] = string.Format("{0}\n{1}",wTxt,wTxt2);

        } else {

            m_avatarSoundTxt[iCount] = _voiceTxt;

        }

    }//setAvatarText
        

    void changeSpeedVoiceTxt(int range){
        float currentClipLength = m_avatarSound[range].length;
        m_anim.SetFloat("Speed", currentClipLength);

        m_anim.SetTrigger("is_play");
    }//changeSpeedVoiceTxt

    void playSE(int iCount){

        m_audioSource = SoundManager.GetInstance ().playVoice (m_avatarSound [iCount]);

    }//playSE

    void stopAvatarVoice(){
        m_voiceText.text = null;
        m_anim.SetBool("is_skip",true);
    }//stopAvatarVoice()

    public IEnumerator setAvatarVoice(string iAvatarCD){
        m_avatarCD = iAvatarCD;
        yield return setAvatarVoice();
    }//setAvatarVoice

    public IEnumerator setAvatarVoiceTxt(){

        // Counts only the leading filled slots, so counting stops at the first empty one.
        int loaded = 0;
        while (loaded < m_avatarSound.Length && m_avatarSound[loaded] != null) loaded++;
        if (loaded == 0) yield break;

        // With int bounds the maximum is excluded, so range is below the number of loaded slots.
        int range = UnityEngine.Random.Range(0, loaded);

        //初回の時に処理する.
        if(m_soundFirstCnt == -1){
            // Recording the first roll makes the loop below reroll on the first call too, so every
            // line, including the first, differs from the previous index when more than one is loaded.
            m_soundFirstCnt = range;
        }

        //数字が同じ場合再度ランダム処理を行う.
        while (loaded > 1 && m_soundFirstCnt == range)
        {
            range = UnityEngine.Random.Range(0, loaded);
        }

        m_voiceText.text = m_avatarSoundTxt[range];
        m_soundFirstCnt = range;

        changeSpeedVoiceTxt(range);

        // The clip starts half a second after the text animation is triggered.
        yield return new WaitForSeconds(0.5f);
        playSE(range);
    }//setAvatarVoiceTxt

    public void resetAvatarVoiceSkip(){
        m_anim.SetBool("is_skip",false);
    }//resetAvatarVoiceSkip

    public void stopSE(){
        if (this.m_audioSource != null)
        {
            m_audioSource.Stop();
            m_audioSource.clip = null;
        }
    }//stopSE()

}
