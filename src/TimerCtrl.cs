/*
 * Runs the in-stage countdown as a coroutine and sends each new value to the timer UI, switching
 * the UI's limit state as time runs low or out. timerAsysnc pushes its deadline back for every
 * frame spent outside the Play state or while stopTimeAsync has frozen the clock. addTime shifts
 * the shown time by extra seconds. The current play state comes from the GetPlayState delegate
 * passed in.
 */
using System.Collections;
using VALVINOR;
using UnityEngine;

public class TimerCtrl
{
    private UITimerCtrl m_UITimer;
    private UIFaceCtrl m_UIFace;
    private int m_LimitNum;
    private GetPlayState m_PlayState;

    private int m_Time;
    private int m_AddedTime;
    private bool m_IsStopTime;
    
    public TimerCtrl ( UITimerCtrl iUITimer, UIFaceCtrl iUIFace, int iLimitNum, GetPlayState iPlayState )
    {
        m_UITimer = iUITimer;
        m_UIFace = iUIFace;
        m_LimitNum = iLimitNum;
        m_PlayState = iPlayState;
    }

    public int _time
    {
        get { return m_Time; }
    }

    public int _addedTime
    {
        get { return m_AddedTime; }
    }
    
    public IEnumerator timerAsysnc ( int iLimitSeconds )
    {
        // The deadline is in game time and grows by each paused frame's delta, so paused time is
        // not counted.
        var limitTime = Time.time + iLimitSeconds;

        // The loop ends only once the time drops below zero, so a value of 0 is still shown.
        while ( m_Time >= 0.0f )
        {
            while ( m_PlayState() != PlayState.Play || m_IsStopTime )
            {
                yield return 0.0f;
                limitTime += Time.deltaTime;
            }
            // Both times are truncated before subtracting: a deadline of 75.9 at time 40.2 gives
            // 75 - 40 = 35, plus any added seconds.
            setTime ( (int)limitTime - (int)Time.time + m_AddedTime );

            // 1 cycle wait
            yield return 0;
        }
    }

    public IEnumerator stopTimeAsync ( float iSeconds )
    {
        m_IsStopTime = true;
        // Frames spent waiting for Play do not advance i, so only running frames count toward
        // iSeconds.
        for ( float i = 0.0f; i < iSeconds; i += Time.deltaTime )
        {
            while ( m_PlayState() != PlayState.Play )
            {
                yield return 0;
            }
            yield return 0;
        }
        m_IsStopTime = false;
    }

    public void addTime ( int iAddTime )
    {
        m_AddedTime += iAddTime;
    }

    private void setTime ( int iTime )
    {
        m_Time = iTime;
        m_UITimer.setTime ( iTime );

        // The low-time state applies only when the limit is above 10. The face text plays once, on
        // the switch away from Default, for example when a 60-second limit reaches 10.
        if ( m_LimitNum > 10 && m_Time <= 10 && m_Time > 0 )
        {
            if ( m_UITimer._state == LimitState.Default )
            {
                m_UIFace.StartCoroutine ( m_UIFace.playOnTimeUppingTextAsync() );
            }

            m_UITimer.setLimitState ( LimitState.Few );
        }
        else if ( m_Time <= 0 )
        {
            m_UITimer.setLimitState ( LimitState.Over );
        }
        else
        {
            m_UITimer.setLimitState ( LimitState.Default );
        }
    }
}
