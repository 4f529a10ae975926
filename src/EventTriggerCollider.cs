/*
 * Forwards Unity trigger enter and exit callbacks from this object's box collider to two
 * serialized Collider events. Listeners can be wired in the Inspector or added at runtime. Each
 * event is created on its first added listener, and removing or invoking does nothing while that
 * event is still null.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent( typeof( BoxCollider ) )]
public class EventTriggerCollider : MonoBehaviour {
	[Serializable]
	public class TriggerEvent : UnityEvent<Collider> {}

	[SerializeField]
	private TriggerEvent m_TriggerEnterEvent = null;
	[SerializeField]
	private TriggerEvent m_TriggerExitEvent = null;

	public EventTriggerCollider() {}

	/// <summary>
	/// トリガー侵入時のイベントを追加します
	/// </summary>
	public void addTriggerEnterEvent( UnityAction< Collider > iAction ) {
		if( m_TriggerEnterEvent == null ) {
			m_TriggerEnterEvent = new TriggerEvent();
		}
		// A listener added twice is called twice, because UnityEvent does not filter duplicates.
		m_TriggerEnterEvent.AddListener( iAction );
	}

	/// <summary>
	/// トリガー侵入時のイベントを解除
	/// </summary>
	public void removeTriggerEnterEvent( UnityAction< Collider > iAction ) {
		if( m_TriggerEnterEvent != null ) {
			m_TriggerEnterEvent.RemoveListener( iAction );
		}
	}

	/// <summary>
	/// トリガー退出時のイベントを追加します
	/// </summary>
	public void addTriggerExitEvent( UnityAction< Collider > iAction ) {
		if( m_TriggerExitEvent == null ) {
			m_TriggerExitEvent = new TriggerEvent();
		}
		m_TriggerExitEvent.AddListener( iAction );
	}

	/// <summary>
	/// トリガー退出時のイベントを解除
	/// </summary>
	public void removeTriggerExitEvent( UnityAction< Collider > iAction ) {
		if( m_TriggerExitEvent != null ) {
			m_TriggerExitEvent.RemoveListener( iAction );
		}
	}

	/// <summary>
	/// トリガー検知.
	/// </summary>
	private void OnTriggerEnter( Collider iCollider ) {
		// The null check covers an object that has never had a listener added through code or the
		// Inspector.
		if( m_TriggerEnterEvent != null ) {
			m_TriggerEnterEvent.Invoke( iCollider );
		}
	}

	/// <summary>
	/// トリガー検知.
	/// </summary>
	private void OnTriggerExit( Collider iCollider ) {
		if( m_TriggerExitEvent != null ) {
			m_TriggerExitEvent.Invoke( iCollider );
		}
	}
}
