/*
 * Drives an enemy unit that circles a center point, moves across ladders between dials, and reacts
 * to players and to being trodden on. initialize must run first: it wires ladder events that
 * reparent the enemy to the dial it is on, hides the trodden effect, starts moving right and
 * starts the walk animation. setEntity picks the move type from data, and setTargetUnit must come
 * after it, because only a Follow type installs a ladder condition. Each movement step goes
 * through rotateAround, which takes its speed from the entity when one is set and otherwise from
 * the shared speed delegate.
 */
using UnityEngine;
using VALVINOR;

public class EnemyCtrl : UnitBase
{
    [SerializeField]
    private ParticleSystem m_OnTrodden;
    private MEnemyVEntity m_Entity;
    private Animator m_AvatarAnimator;

    public MEnemyVEntity _entity
    {
        get
        {
            return m_Entity;
        }
    }

    public override void initialize(DialCtrl iTopDial, DialCtrl iFirstDial, Transform iCenter, GetPlayState iPlayState, GetMoveSpeed iSpeed)
    {
        base.initialize(iTopDial, iFirstDial, iCenter, iPlayState, iSpeed);

        // Touching a ladder makes the enemy a child of that ladder's dial, so its transform moves
        // with the dial.
        setOnHitLadderEvent((LadderElement iLadder) =>
        {
            this.transform.SetParent(iLadder._dial.transform);
        });
        setOnArriveLadderEvent((LadderElement iLadder) => 
        {
            // Arriving at a ladder's top element moves the enemy to the ladder's top dial, or to
            // the parent of the current dial when no top dial is set; arriving at any other
            // element keeps it on the ladder's own dial.
            if (iLadder._ladder._top == iLadder) {
                if (iLadder._ladder._topDial != null) {
                    this.transform.SetParent(iLadder._ladder._topDial.transform); 
                } else {
                    this.transform.SetParent(iLadder._dial.transform.parent);
                }
            } else {
                this.transform.SetParent(iLadder._dial.transform); 
            }
        });

        // The trodden particle stays hidden until tread turns it on.
        m_OnTrodden.gameObject.SetActive(false);
        setMoveDir(UnitMoveDirection.Right);
        setupAvatar();
    }

    private void setupAvatar()
    {
        // The avatar may be absent; every animation method checks for null and then does nothing.
        m_AvatarAnimator = GetComponentInChildren<Animator>();
        if (m_AvatarAnimator == null)
        {
            return;
        }
        m_AvatarAnimator.SetBool("IsActive", true);
        m_AvatarAnimator.Play("Walk");
    }

    public void playAnimationOnCollide()
    {
        if (m_AvatarAnimator == null)
        {
            return;
        }
        m_AvatarAnimator.Play("Collide");
    }

    public void playAnimationOnTrodden()
    {
        if (m_AvatarAnimator == null)
        {
            return;
        }
        m_AvatarAnimator.Play("Trodden");
    }

    public void setEntity(MEnemyVEntity iEntity)
    {
        m_Entity = iEntity;

        // move_type is parsed as an integer: 1 is Default, 2 Horizontal, 3 Follow; any other
        // number leaves p_MoveType unchanged, and a non-numeric string makes int.Parse throw.
        switch (int.Parse(iEntity.move_type))
        {
            case 1:
                p_MoveType = UnitMoveType.Default;
                break;
            case 2:
                p_MoveType = UnitMoveType.Horizontal;
                break;
            case 3:
                p_MoveType = UnitMoveType.Follow;
                break;
        }
    }

    public void setAvatar(Transform iAvatarTr)
    {
        iAvatarTr.SetParent(p_UnitTr, false);
    }

    public void setTargetUnit(UnitBase iTarget)
    {
        // Only Follow enemies get a ladder condition, so setEntity has to be called first or this
        // does nothing.
        if (p_MoveType == UnitMoveType.Follow)
        {
            setMoveLadderCondition((LadderElement iLadder) =>
            {
                // Example: enemy index 5 and target index 3 give a difference of 2, so the
                // condition is true only at a ladder's bottom element; index 2 and target 4 give
                // -2, true only at the top element; equal indices never satisfy it.
                int lDiffCurrentIdx = _currentIdx - iTarget._currentIdx;
                return (iLadder == iLadder._ladder._bottom && lDiffCurrentIdx > 0)
                       || (iLadder == iLadder._ladder._top && lDiffCurrentIdx < 0);
            });
        }
    }

    public void tread()
    {
        // The object is switched on at the first tread; later treads replay the same particle.
        m_OnTrodden.gameObject.SetActive(true);
        m_OnTrodden.Play();
        playAnimationOnTrodden();
    }

    protected override void rotateAround()
    {
        // Entity speed takes priority over the shared delegate. Example: move_speed 30, direction
        // -1 and a fix time of 0.02 give a turn of -0.6 degrees around the center's up axis for
        // this step.
        float lBaseSpeed = 0.0f;

        if (m_Entity != null)
        {
            lBaseSpeed = m_Entity.move_speed;
        }
        else
        {
            lBaseSpeed = p_MoveSpeed();
        }

        transform.RotateAround(p_Center.position, p_Center.up, lBaseSpeed * _moveDir * SingletonMonoBehaviour<SceneCtrl>.GetInstance()._fixTime);
    }

    private void onHitBody(BodyColliderCtrl iBody)
    {
        // Only a player's body turns the enemy, which then moves in the opposite direction to that
        // player.
        if (iBody._owner is PlayerCtrl)
        {
            PlayerCtrl lPlayer = (PlayerCtrl)iBody._owner;
            setMoveDir(-lPlayer._moveDir);
        }
    }

    protected override void bodyEnterEvent(Collider iCollider)
    {
        base.bodyEnterEvent(iCollider);

        // Base handling has already run; any collider that is not a body is ignored here.
        var lCollider = iCollider.GetComponent<CollisionableObject>();
        if (lCollider != null && lCollider is BodyColliderCtrl)
        {
            onHitBody((BodyColliderCtrl)lCollider);
        }
    }
}
