// Stand-in for UnityEngine.EventSystems: the pointer event data, the handler interfaces the scripts
// implement, and EventTrigger (a list of entries, each an event type and the callback it runs).
// There is no input module: whoever simulates a pointer (the start, tests) calls the handlers or
// runs the entries' callbacks.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    // Unity's values; the other types stay unnamed as they are unused.
    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerUp = 3,
        BeginDrag = 13,
        EndDrag = 14,
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IUpdateSelectedHandler { void OnUpdateSelected(BaseEventData eventData); }

    public class EventTrigger : MonoBehaviour, IDragHandler
    {
        const EventTriggerType Drag = (EventTriggerType)5;

        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = (EventTriggerType)4;   // PointerClick, as in Unity
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }

        // Runs the callbacks of the Drag entries, in order.
        public virtual void OnDrag(PointerEventData eventData)
        {
            foreach (var e in m_Delegates.ToArray())
                if (e.eventID == Drag && e.callback != null) e.callback.Invoke(eventData);
        }
    }
}
