/*
 * Makes an object trail a target. Each frame, Update queues the target position, using the
 * player's base position when the target is the player. It then dequeues points while the oldest
 * is over 0.5 away and keeps the last one dequeued as its goal. Finally it moves halfway toward
 * that goal and faces the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitFollowerCtrl : CollisionableObject
{
	private PlayerCtrl m_Player;
	private Transform m_Target;
	private Queue<Vector3> posQueue = new Queue<Vector3>();
	private bool m_WasInitialized = false;
	private Vector3 targetPos;


	public void initialize(PlayerCtrl iPlayer, Transform iTarget)
	{
		if(this.m_WasInitialized) return;

		this.m_Player = iPlayer;
		this.m_Target = iTarget;
		this.targetPos = iTarget.position;

		this.m_WasInitialized = true;
	}


	private void Update()
	{
		if(this.m_Player == null || this.m_Target == null) return;

		Vector3 cmp = Vector3.zero;
		if(this.m_Player.transform == this.m_Target)
		{
			posQueue.Enqueue(this.m_Player._basePosition);
			cmp = this.m_Player._basePosition;
		}
		else
		{
			this.posQueue.Enqueue(this.m_Target.position);
			cmp = this.m_Target.position;
		}

		while(this.posQueue.Count > 0 && Vector3.Distance(cmp, posQueue.ToArray()[0]) > 0.5f)
		{

			this.targetPos = this.posQueue.Dequeue();

		}


		Vector3 nextPos = base.transform.position + (this.targetPos - base.transform.position) * 0.5f;
		// A halfway step over 2 jumps straight to the goal: a goal 6 away gives a step of 3, so
		// the object snaps.
		if(Vector3.Distance(nextPos, transform.position) > 2f)
		{
			nextPos = this.targetPos;
		}
		base.transform.position = nextPos;


		Vector3 look = new Vector3(this.m_Target.position.x, base.transform.position.y, this.m_Target.position.z);
		base.transform.LookAt(look);
	}
}
