/*
 * Detects a quick horizontal swipe on a UI object and reports its signed horizontal distance to
 * listeners. Start registers BeginDrag and EndDrag entries on an EventTrigger, reusing the one on
 * the object or adding a new one. Drag begin records the pointer position and time. Drag end
 * measures the x offset and invokes _onDragged only if isDragged accepts the gesture.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UISwipeCtrl : MonoBehaviour
{
	// Fields    ----------------------------------------------------------------

	public OnDragged _onDragged;

	private float m_BeginTime = 0f;

	private Vector2 m_BeginPoint = Vector2.zero;
	
	// Methods    -------------------------------------------------------------------

	//================================================
	// public
	//================================================	

	public void addOnDraggedEvent( UnityAction<float> iAction ) {
		if( _onDragged == null ) _onDragged = new OnDragged();
		_onDragged.AddListener( iAction );
	}
	public void removeOnDraggedEvent( UnityAction<float> iAction ) {
		if( _onDragged != null ) _onDragged.RemoveListener( iAction );
	}



	//================================================
	// private
	//================================================

	private void Start() {

		EventTrigger trigger = GetComponent<EventTrigger>();
		if(trigger == null)
			trigger = gameObject.AddComponent<EventTrigger>();
		
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.BeginDrag;
		entry.callback = new EventTrigger.TriggerEvent();
		// Drag entries deliver PointerEventData, so the cast from BaseEventData is needed to read
		// the position.
		entry.callback.AddListener( (arg) => onDragBegin( (PointerEventData)arg ) );
		trigger.triggers.Add( entry );
	
		entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.EndDrag;
		entry.callback = new EventTrigger.TriggerEvent();
		entry.callback.AddListener( (arg) => onDragEnd( (PointerEventData)arg ) );
		trigger.triggers.Add( entry );
	}

	private void onDragBegin( PointerEventData eventData ) {
		m_BeginPoint = eventData.position;
		m_BeginTime = Time.time;
	}

	private void onDragEnd( PointerEventData eventData ) {
		// Positive means the pointer ended to the right of where it began, in screen pixels;
		// vertical movement is ignored.
		float dist = (eventData.position - m_BeginPoint).x;

		if( isDragged( Mathf.Abs( dist ) ) && _onDragged != null )
			_onDragged.Invoke( dist );
	}

	private bool isDragged( float iDistance ) {
		// Both limits are strict: a 120 px swipe in 0.4 s passes, but one lasting exactly 1 s, or
		// moving exactly 1 px, fails.
		return (Time.time - m_BeginTime) < 1f && 1f < iDistance;
	}

	/// <summary>
	/// A non-generic subclass of UnityEvent&lt;float&gt;, the form Unity can serialize and show in
	/// the inspector.
	/// </summary>
	public class OnDragged : UnityEvent<float> {}
}
