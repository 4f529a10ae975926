/*
 * Drives the home avatar's response to taps and decides when to trigger a spoken line. Awake
 * attaches an EventTrigger to the button object and registers PointDown for pointer-down. Each tap
 * logs analytics, fires the avatar's "Tap" animation trigger, plays a sound effect and raises the
 * counters. Update samples the voice-text animator every frame, and PointDown reads that cached
 * state, so a tap counts toward a voice line only while the text is idle. Once enough idle taps
 * build up, Update hands off to AvatarVoiceCtrl.setAvatarVoiceTxt.
 */
using UnityEngine;
using System.Collections;
using VALVINOR;
using AssetBundles;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class Avatar2DTap : MonoBehaviour
{
    #region 外部セット

    [SerializeField]
    GameObject m_btnObject;

    [SerializeField]
    AvatarVoiceCtrl m_avatarVoiceCtrl;

    [SerializeField]
    Animator m_uiVoiceAnimator;

    #endregion

    Animator m_animator;
    AnimatorStateInfo m_animatorState;

    EventTrigger m_eventTrigger;
    PlaySoundEffectEvent m_playsoundEffect;

    [Header("TapCount")]
    int m_tapCount;
    [Header("VoiceCount")]
    int m_VoiceTapCount;
    /// <summary>
    /// Taps needed before a voice line. Awake sets it to 7, so the seventh tap during idle starts a
    /// line on the next frame.
    /// </summary>
    int m_VoiceTapMax;


    void Awake()
    {
        m_animator = GetComponentInChildren<Animator>();

        m_eventTrigger = m_btnObject.AddComponent<EventTrigger>();
        m_playsoundEffect = m_btnObject.GetComponent<PlaySoundEffectEvent>();
		
        m_tapCount = 0;

        m_VoiceTapCount = 0;
        m_VoiceTapMax = 7;

        // The listener is added while StartCoroutine runs, before the first yield, so it is in
        // place as soon as Awake returns.
        StartCoroutine ("AddPointDown");
    }

    IEnumerator AddPointDown(){
        EventTrigger.Entry _entry = new EventTrigger.Entry();
        _entry.eventID = EventTriggerType.PointerDown;
        _entry.callback.AddListener((x) => PointDown());
        m_eventTrigger.triggers.Add(_entry);

        yield return null;
    }

    //------------------------------------------------------------------
    // Unity Functions
    //------------------------------------------------------------------
    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        m_animatorState = m_uiVoiceAnimator.GetCurrentAnimatorStateInfo(0);
        if(m_animatorState.IsName("Base Layer.VoiceText_Idle")){

            if(m_VoiceTapCount >= m_VoiceTapMax){
                m_VoiceTapCount = 0;
                StartCoroutine(m_avatarVoiceCtrl.setAvatarVoiceTxt());  
            }

        }else{
            m_VoiceTapCount = 0;
        }
    }


    void PointDown(){
        AppCtrl.sendAnalyticsLog("HOME","GUDE",string.Empty);


        m_animator.SetTrigger("Tap");
        m_playsoundEffect.play ();
        

        m_tapCount += 1;
        
        // Uses the state cached by the most recent Update, not a fresh read.
        if(m_animatorState.IsName("Base Layer.VoiceText_Idle"))
        {
            m_VoiceTapCount += 1;
        }

    }//PointDown

    public int getAvatarCount(){
        return m_tapCount;
    }

}
