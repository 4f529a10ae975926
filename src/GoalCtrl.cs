/*
 * Polls a goal every 0.1 seconds and shows its open or closed object according to the goal
 * condition. While the game is in the Play state, a change from closed to open plays the unlock
 * sound and reports true to the change callback, and a change from open to closed reports false.
 * Outside Play, the visuals still update but nothing is reported.
 */
using UnityEngine;
using System.Collections;
using VALVINOR;

public class GoalCtrl : CollisionableObject
{
    [SerializeField]
    private GameObject      m_Open;
    [SerializeField]
    private GameObject      m_Closed;

    private GetPlayState    m_PlayState;
    /// <summary>
    /// The default condition returns true, so the goal shows as open until setGoalCondition
    /// replaces it.
    /// </summary>
    private ActiveCondition _goalCondition = () =>
    {
        return true;
    };


    /// <summary>
    /// Single callback; setOnChangeStateEvent replaces any earlier one.
    /// </summary>
    private UnityEngine.Events.UnityAction<bool> m_OnChangeState;

    public bool canGaol()
    {
        return _goalCondition();
    }

    public void setPlayState(GetPlayState iPlayState)
    {
        m_PlayState = iPlayState;
    }

    public void setGoalCondition(ActiveCondition iCondition)
    {
        _goalCondition = iCondition;
    }

    public void setOnChangeStateEvent(UnityEngine.Events.UnityAction<bool> iAction)
    {
        m_OnChangeState = iAction;
    }

    private IEnumerator Start()
    {
        // The loop stops once the component is no longer active and enabled; nothing here restarts
        // it.
        while (isActiveAndEnabled)
        {
            // State before this poll, used to detect a transition.
            bool isActive = m_Open.activeSelf;
            m_Open.SetActive(canGaol());
            m_Closed.SetActive(!m_Open.activeSelf);

            // With no play-state delegate set, no sound or event ever fires.
            if (m_PlayState != null && m_PlayState() == PlayState.Play)
            {
                if (isActive == false && m_Open.activeSelf == true)
                {
                    SingletonMonoBehaviour<VALVINOR.SoundManagement.SoundManager>.GetInstance().playSE(ResourcePath.audio._se._unlockGoal);
                    if (m_OnChangeState != null)
                    {
                        m_OnChangeState(true);
                    }
                }
                else if (isActive == true && m_Open.activeSelf == false)
                {
                    if (m_OnChangeState != null)
                    {
                        m_OnChangeState(false);
                    }
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
}
