/*
 * Moves a unit around a center point and lets it climb ladders. initialize wires the head, body
 * and foot colliders to the virtual enter and exit handlers, sets the center and the first dial,
 * faces left and starts moveAsync. On each frame in Play state, moveAsync rotates the unit around
 * the center. Once footEnterEvent accepts a ladder element, moveAsync instead runs moveLadderAsync
 * toward that element's pair, and onArriveToLadder then updates the dial and snaps the unit to
 * radius 2.6. A climbed ladder is then ignored for a timed span, so contacts with it start no new
 * climb.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class UnitBase : CollisionableObject
{
	private bool m_IsHitLadder;
	private LadderElement m_LadderFrom;
	private LadderElement m_LadderTo;
	private Vector3 m_CmpFrom;
	private HitLadderAction m_OnHitLadder;
	private HitLadderAction m_OnArriveLadder;
	/// <summary>
	/// The default accepts every ladder; footEnterEvent consults it only for Follow units.
	/// </summary>
	private MoveLadderCondition m_MoveLadderCondition = iLadder => true;
	/// <summary>
	/// Created once and reused, so startMove after pauseMove continues the same iterator and keeps
	/// its loop state.
	/// </summary>
	private IEnumerator m_MoveItr;

	
	public DialCtrl _currentDial { get; private set; }
	public float _moveDir { get; private set; }
	public bool _isPausing { get; private set; }
	public bool _isOnLadder { get; private set; }

	/// <summary>
	/// Returns -1 when no dial is set.
	/// </summary>
	public int _currentIdx
	{
		get {return this._currentDial != null ? this._currentDial._index : -1;}
	}

	protected GetPlayState p_PlayState;
	protected GetMoveSpeed p_MoveSpeed;
	protected UnitMoveType p_MoveType;
	
	[SerializeField]
	protected Transform p_UnitTr = null;
	
	[SerializeField]
	protected HeadColliderCtrl p_Head = null;
	
	[SerializeField]
	protected BodyColliderCtrl p_Body = null;
	
	[SerializeField]
	protected FootColliderCtrl p_Foot = null;

	protected Transform p_Center { get; private set; }
	protected DialCtrl p_TopDial;
	
	/// <summary>
	/// When a subclass returns true, onHitFromLadder refuses to start a climb.
	/// </summary>
	protected virtual bool p_IsPushingObstacle { get {return false;} }

	protected float p_FixTime {get {return VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._fixTime;}}
	
	/// <summary>
	/// Holds recently climbed ladders; the list is created lazily and filled and emptied by
	/// ignoreLadderAsync.
	/// </summary>
	private List<LadderCtrl> m_IgnoreLadders;
	
	
	/// <summary>
	/// The play-state and speed delegates set here are called by every movement coroutine, so
	/// initialize must run first; it ends by starting movement.
	/// </summary>
	public virtual void initialize(DialCtrl iTopDial, DialCtrl iFirstDial, Transform iCenter, GetPlayState iPlayState, GetMoveSpeed iSpeed)
	{
		//Collider
		this.p_Head.setOwner(this);
		this.p_Head.setOnEnterEvent(this.headEnterEvent);
		this.p_Head.setOnExitEvent(this.headExitEvent);
		this.p_Body.setOwner(this);
		this.p_Body.setOnEnterEvent(this.bodyEnterEvent);
		this.p_Body.setOnExitEvent(this.bodyExitEvent);
		this.p_Foot.setOwner(this);
		this.p_Foot.setOnEnterEvent(this.footEnterEvent);
		this.p_Foot.setOnExitEvent(this.footExitEvent);


		// setCenter also turns the unit toward the center, which needs a non-null iCenter.
		this.setCenter(iCenter);
		this.p_TopDial = iTopDial;
		this.setCurrentDial(iFirstDial);
		this.p_PlayState = iPlayState;
		this.p_MoveSpeed = iSpeed;

		this.setMoveDir(UnitMoveDirection.Left);

		this.startMove();
	}


	public virtual void setCurrentDial(DialCtrl iDial)
	{
		this._currentDial = iDial;
	}


	protected void setMoveDir(UnitMoveDirection iMoveDir)
	{
		if(iMoveDir == UnitMoveDirection.Left)
		{
			this.setMoveDir(-1f);
		}
		else
		{
			this.setMoveDir(1f);
		}
	}
	

	protected void setMoveDir(float iMoveDir)
	{
		// Mathf.Sign gives 1 for zero, so 0 counts as right and -3 gives -1.
		this._moveDir = Mathf.Sign(iMoveDir);

		this.flipScale();
	}
	

	protected void setOnHitLadderEvent(HitLadderAction iAction)
	{
		this.m_OnHitLadder = iAction;
	}


	private void lookCenter()
	{
		// Using the unit's own height makes LookAt turn only around Y, with no tilt.
		Vector3 v = this.p_Center.position;
		v.y = transform.position.y;
		this.transform.LookAt(v);
	}

	private void flipScale()
	{
		// Only the sign of local X scale changes; Abs keeps the magnitude, so repeated calls don't
		// toggle it.
		if(this._moveDir >= 0f)
		{
			p_UnitTr.localScale = new Vector3(Mathf.Abs(p_UnitTr.localScale.x), p_UnitTr.localScale.y, p_UnitTr.localScale.z);
		}
		else
		{
			p_UnitTr.localScale = new Vector3(-Mathf.Abs(p_UnitTr.localScale.x), p_UnitTr.localScale.y, p_UnitTr.localScale.z);
		}
	}
	

	public void setCenter(Transform iCenter)
	{
		this.p_Center = iCenter;

		this.lookCenter();
	}


	public void setOnArriveLadderEvent(HitLadderAction iAction)
	{
		this.m_OnArriveLadder = iAction;
	}


	public void setMoveLadderCondition(MoveLadderCondition iCondition)
	{
		this.m_MoveLadderCondition = iCondition;
	}


	private IEnumerator moveAsync()
	{
		// The loop ends once the component is disabled or its object is inactive.
		while(base.isActiveAndEnabled)
		{
			while(p_PlayState() != PlayState.Play)
			{
				yield return 0;
			}

			if(!this.m_IsHitLadder)
			{
				this.rotateAround();
			}
			else
			{
				// The climb runs as a nested coroutine and finishes before the arrival handling.
				yield return this.moveLadderAsync();

				this.onArriveToLadder(this.m_LadderTo);


				// Cleared only after arrival, so footEnterEvent ignores contacts for the whole
				// climb.
				this.m_IsHitLadder = false;
			}


			this.lookCenter();
			yield return 0;
		}
	}


	protected virtual void rotateAround()
	{
		// Degrees per frame: for example, speed 30, direction -1 and fix time 0.5 give -15.
		float rotateAmount = p_MoveSpeed() * this._moveDir * VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._fixTime;
		this.transform.RotateAround(this.p_Center.position, this.p_Center.up, rotateAmount);
	}


	private IEnumerator moveLadderAsync()
	{
		// Progress grows by 0.025 times the fix time, so with fix time 1 a climb takes about 40
		// frames of play.
		for(float i = 0f; i < 1f; i += 0.025f * VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._fixTime)
		{
			this._isOnLadder = true;
			while(p_PlayState() != PlayState.Play)
			{
				yield return 0;
			}

			// Removing the horizontal part of the contact offset keeps the unit's sideways
			// position relative to the ladder, while its height follows the elements; at i = 0 it
			// keeps its x and z.
			Vector3 from = this.m_LadderFrom.transform.position - Vector3.Scale(this.m_CmpFrom, new Vector3(1f, 0f, 1f));
			Vector3 to = this.m_LadderTo.transform.position - Vector3.Scale(this.m_CmpFrom, new Vector3(1f, 0f, 1f));
			this.transform.position = Vector3.Lerp(from, to, i);

			this.lookCenter();

			yield return 0;
		}

		// Sets the exact end point, since the loop stops before i reaches 1.
		transform.position = this.m_LadderTo.transform.position - Vector3.Scale(this.m_CmpFrom, new Vector3(1f, 0f, 1f));

		if (this is PlayerCtrl)
		{
			this.lookCenter();
		}
		this.flipScale();

		this._isOnLadder = false;
	}


	public void startMove()
	{
		if(this.m_MoveItr == null)
		{
			this.m_MoveItr = this.moveAsync();
		}
		else
		{
			this.StopCoroutine(m_MoveItr);
		}
		this._isPausing = false;

		this.StartCoroutine(this.m_MoveItr);
	}


	public void pauseMove()
	{
		if(this.m_MoveItr != null)
		{
			this.StopCoroutine(this.m_MoveItr);
		}
		this._isPausing = true;
	}
	

	public void setEnableColliders(bool iIsEnable)
	{
		this.p_Head._collider.enabled = iIsEnable;
		this.p_Body._collider.enabled = iIsEnable;
		this.p_Foot._collider.enabled = iIsEnable;
	}


	private void onHitFromLadder(LadderElement iFromElement)
	{
		if(this.isIgnoreLadder(iFromElement._ladder)) return;
		// No new climb starts while the unit is climbing, paused or pushing, or while the player
		// is jumping.
		if(this._isOnLadder || this._isPausing || this.p_IsPushingObstacle) return;
		if(this is PlayerCtrl && ((PlayerCtrl)this)._isJumping) return;

		if(this.m_OnHitLadder != null)
		{
			this.m_OnHitLadder(iFromElement);
		}

		Vector3 v0 = iFromElement.transform.localPosition;
		Vector3 v1 = iFromElement._pair.transform.localPosition;
		// When both elements share the same local X, the direction stays unchanged; otherwise the
		// unit faces toward the pair's side.
		if(Mathf.Abs(v0.x - v1.x) <= float.Epsilon)
		{
		}
		else if(v0.x < v1.x)
		{
			this.setMoveDir(UnitMoveDirection.Right);
		}
		else if(v0.x > v1.x)
		{
			this.setMoveDir(UnitMoveDirection.Left);
		}


		this.m_LadderFrom = iFromElement;
		this.m_CmpFrom = this.m_LadderFrom.transform.position - this.transform.position;


		this.m_LadderTo = iFromElement._pair;


		this.m_IsHitLadder = true;
		// The ladder is ignored from the start of the climb, so contacts with either of its
		// elements are skipped.
		this.StartCoroutine(this.ignoreLadderAsync(iFromElement._ladder));
	}


	private void onArriveToLadder(LadderElement iToElement)
	{
		if(this.m_OnArriveLadder != null)
		{
			this.m_OnArriveLadder(this.m_LadderTo);
		}


		// Arriving at the ladder's top element selects the ladder's top dial; any other element
		// gives that element's own dial.
		if(iToElement._ladder._top != iToElement)
		{
			this.setCurrentDial(iToElement._dial);
		}
		else
		{
			this.setCurrentDial(iToElement._ladder._topDial);
		}

		this.transform.position = this.getAngularPosition();
	}


	private Vector3 getAngularPosition()
	{
		// Works in the XZ plane and keeps the height; for example, center at the origin and unit
		// at (1,5,0) give (2.6,5,0). A unit exactly above the center gets a zero direction and
		// lands on the center.
		Vector3 center = Vector3.Scale(this.p_Center.position, new Vector3(1f, 0f, 1f));
		Vector3 cmp = Vector3.Scale(this.transform.position, new Vector3(1f, 0f, 1f));
		const float R = 2.6f;
		Vector3 angularPos = center + (cmp - center).normalized * R;
		angularPos = new Vector3(angularPos.x, this.transform.position.y, angularPos.z);
		return angularPos;
	}
	

	private IEnumerator ignoreLadderAsync(LadderCtrl iLadder)
	{
		if(this.m_IgnoreLadders == null)
		{
			this.m_IgnoreLadders = new List<LadderCtrl>();
		}

		this.m_IgnoreLadders.Add(iLadder);

		// Counts 60 in fix-time units, advancing only during Play, so a pause extends the ignore
		// span.
		for(float i = 0f; i < 60f; i += VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._fixTime)
		{
			while(p_PlayState() != PlayState.Play)
			{
				yield return 0;
			}

			yield return 0;
		}

		this.m_IgnoreLadders.Remove(iLadder);
	}


	private bool isIgnoreLadder(LadderCtrl iLadder)
	{
		return this.m_IgnoreLadders != null && this.m_IgnoreLadders.Contains(iLadder);
	}


	protected virtual void headEnterEvent(Collider iCollider)
	{
		//NOTHING
	}


	protected virtual void bodyEnterEvent(Collider iCollider)
	{
		//NOTHING
	}


	protected virtual void footEnterEvent(Collider iCollider)
	{
		// Contacts are ignored while a climb is pending or running.
		if(this.m_IsHitLadder) return;

		LadderElement fromElement = iCollider.GetComponent<LadderElement>();
		if(fromElement != null)
		{
			// Default units take any ladder element, Follow units only the ones the condition
			// accepts, and other move types never climb.
			if(p_MoveType == UnitMoveType.Default
				|| p_MoveType == UnitMoveType.Follow && m_MoveLadderCondition(fromElement))
			{
				this.onHitFromLadder(fromElement);
			}
		}


	}


	protected virtual void headExitEvent(Collider iCollider)
	{
		//NOTHING
	}


	protected virtual void bodyExitEvent(Collider iCollider)
	{
		//NOTHING
	}


	protected virtual void footExitEvent(Collider iCollider)
	{
		//NOTHING
	}
}
