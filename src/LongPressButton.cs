/*
 * Fires onLongPress once the pointer has stayed down for pressTime seconds, measured with
 * realtimeSinceStartup so timeScale does not affect it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
 
public class LongPressButton : Selectable, IUpdateSelectedHandler
{
    public UnityEvent onLongPress;
    public float pressTime = 1.0f;
    public bool oneShot = true;
    
    private float m_BeganTime = 0.0f;
    private bool m_IsPress = false;
    
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        m_BeganTime = Time.realtimeSinceStartup;
        m_IsPress = true;
    }
 
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        m_IsPress = false;
    }
 
    public void OnUpdateSelected(BaseEventData eventData)
    {
        if (m_IsPress && onLongPress != null && (Time.realtimeSinceStartup - m_BeganTime) >= pressTime)
        {
            onLongPress.Invoke();
            // With oneShot off the press stays active, so the event fires on every later selected
            // update until the pointer is released.
            m_IsPress = !oneShot;
        }
    }
}
