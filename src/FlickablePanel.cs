/*
 * Treats a drag on this selectable as a flick: it times the drag from begin to end, then fires
 * both the inspector UnityEvent and an optional delegate set from code.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
 
[AddComponentMenu("CustomUI/FlickableImage", 30)]
public class FlickablePanel : Selectable, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public delegate void OnFlick(Vector2 iDelta);

    public float _breakTime = 1.0f;
    public bool _breakOnElapsed = false;
    public UnityEvent _onFlick;

    private float _dragTime = 0.0f;
    private OnFlick _onFlickEvent;

    public void setOnFlickEvent(OnFlick iOnFlick) {
        _onFlickEvent = iOnFlick;
    }

    public virtual void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Debug.Log("OnBeginDrag");
        _dragTime = Time.time;
    }
 
    public virtual void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Debug.Log("OnDrag");
    }
 
    public virtual void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // The field now holds the drag's duration in seconds instead of its start time.
        _dragTime = Time.time - _dragTime;
        Debug.Log("OnEndDrag" + eventData.delta + " (" + _dragTime.ToString("0.00") + ")");

        // With _breakOnElapsed off every drag counts; with it on, a drag lasting 1.2 s against the
        // default 1.0 s fires nothing.
        if (_breakOnElapsed == false || _dragTime < _breakTime) {
            if (_onFlick != null) {
                _onFlick.Invoke();
            }
            if (_onFlickEvent != null) {
                _onFlickEvent(eventData.delta);
            }
        }
    }
}
