/*
 * Lets an animation event play the sound effect named in _seName through the shared sound manager.
 */
using UnityEngine;
using VALVINOR.SoundManagement;

public class PlaySoundEffectEvent : MonoBehaviour
{
    /// <summary>
    /// Hidden in the Inspector but still a serialized public field.
    /// </summary>
    [HideInInspector]
    public string _seName;

    //--------------------------------------------------
    // アニメーションイベント用
    //-------------------------------------------------- 

    /// <summary>
    /// 効果音を再生する
    /// </summary>
    public void play()
    {
        SoundManager.GetInstance().playSE(_seName);
    }

    public void stop()
    {

    }

}
