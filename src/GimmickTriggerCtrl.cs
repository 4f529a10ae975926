/*
 * Keeps a trigger's on and off visuals in step with its state and broadcasts each state change to
 * listeners, passing this trigger and the new value. Objects report contact through
 * addPressingObject and removePressingObject, and setEnable then shows m_On or m_Off, fires the
 * event and plays the trigger sound. _isOn is read straight from m_On's active flag, so the
 * visuals are the only stored state.
 */
using System.Collections.Generic;
using VALVINOR;
using UnityEngine;

/// <summary>
/// A pressable trigger that shows m_On or m_Off and notifies listeners. Switch, Toggle and Button
/// types react to presses differently.
/// </summary>
public class GimmickTriggerCtrl : CollisionableObject
{
    [SerializeField]
    private GameObject m_On;
    [SerializeField]
    private GameObject m_Off;
    [SerializeField]
    private GimmickTriggerType m_Type;

    /// <summary>
    /// Created on the first listener; setEnable skips the invoke while it is null.
    /// </summary>
    private OnEnabledEvent m_OnEnabledOnEvent;
    private List<CollisionableObject> m_PressingObjects;

    /// <summary>
    /// Reads m_On directly, so m_On must be assigned, and the state is whatever the visuals
    /// currently show.
    /// </summary>
    public bool _isOn { get { return m_On.activeSelf; } }
    public GimmickTriggerType _type { get { return m_Type; } }

    public void setOnEnabledEvent(UnityEngine.Events.UnityAction<GimmickTriggerCtrl, bool> iAction)
    {
        if (m_OnEnabledOnEvent == null)
        {
            m_OnEnabledOnEvent = new OnEnabledEvent();
        }
        m_OnEnabledOnEvent.AddListener(iAction);
    }

    private void setEnable(bool iIsOn)
    {
        // A disabled component ignores all state changes, including the sound.
        if (!enabled)
        {
            return;
        }

        m_On.SetActive(iIsOn);
        m_Off.SetActive(!iIsOn);

        if (m_OnEnabledOnEvent != null)
        {
            m_OnEnabledOnEvent.Invoke(this, iIsOn);
        }
        // The sound plays on every call, even when the state does not change, for example when a
        // Button is pressed a second time.
        SingletonMonoBehaviour<VALVINOR.SoundManagement.SoundManager>.GetInstance().playSE(ResourcePath.audio._se._gimmickTrigger);
    }

    public void addPressingObject(CollisionableObject iObject)
    {
        if(m_PressingObjects == null)
        {
            m_PressingObjects = new List<CollisionableObject>();
        }

        // Duplicates are allowed, so one object added twice must be removed twice before a Switch
        // turns off.
        m_PressingObjects.Add(iObject);

        if(m_Type == GimmickTriggerType.Switch)
        {
            // For Switch, this is always true here because an object was just added.
            setEnable(m_PressingObjects.Count > 0);
        }
        else if (m_Type == GimmickTriggerType.Toggle)
        {
            // Toggle flips on every press and ignores releases.
            setEnable(!_isOn);
        }
        else if(m_Type == GimmickTriggerType.Button)
        {
            // Button turns on and stays on; releases never turn it off.
            setEnable(true);
        }
    }

    public void removePressingObject(CollisionableObject iObject)
    {
        if (m_PressingObjects != null && m_PressingObjects.Contains(iObject))
        {
            m_PressingObjects.Remove(iObject);
        }
        // Only Switch reacts to a release: it turns off once the last pressing object leaves, so
        // with two objects on it, it stays on until both are removed.
        if (m_Type == GimmickTriggerType.Switch)
        {
            setEnable(m_PressingObjects.Count > 0);
        }
    }

    protected class OnEnabledEvent : UnityEngine.Events.UnityEvent<GimmickTriggerCtrl, bool> { }
}
