/*
 * Relays trigger events for a unit's head, body or foot collider: the owner registers enter and
 * exit callbacks, and Unity's trigger messages pass the other collider to them when they are set.
 */
using UnityEngine;
using UnityEngine.Events;


[RequireComponent(typeof(Collider))]
public class UnitColliderBase : CollisionableObject
{
	private UnitBase m_Owner;
	private Collider m_Collider;
	private UnityAction<Collider> m_OnEnter;
	private UnityAction<Collider> m_OnExit;
	
	
	public UnitBase _owner { get {return this.m_Owner;} }
	public Collider _collider
	{
		get
		{
			// Looked up on first access and cached; RequireComponent keeps a Collider on the
			// object.
			if(this.m_Collider == null)
			{
				this.m_Collider = this.GetComponent<Collider>();
			}

			return this.m_Collider;
		}
	}


	public void setOwner(UnitBase iOwner)
	{
		this.m_Owner = iOwner;
	}


	public void setOnEnterEvent(UnityAction<Collider> iAction)
	{
		this.m_OnEnter = iAction;
	}


	public void setOnExitEvent(UnityAction<Collider> iAction)
	{
		this.m_OnExit = iAction;
	}


	protected virtual void OnTriggerEnter(Collider iCollider)
	{
		if(this.m_OnEnter != null)
		{
			this.m_OnEnter(iCollider);
		}
	}


	protected virtual void OnTriggerExit(Collider iCollider)
	{
		if(this.m_OnExit != null)
		{
			this.m_OnExit(iCollider);
		}
	}
}
