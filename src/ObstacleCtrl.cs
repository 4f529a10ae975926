/*
 * Controls a stage obstacle that can be damaged, broken, rotated or pushed back to where it
 * started. receiveDamage counts hits down from m_BreakCount: earlier hits set the damaged
 * animation, and the last plays the break effect and runs breakAsync. breakAsync disables the
 * collider, waits for the animator to reach its finished state and then deactivates the object.
 * initialize must run before any push reset, because it records the position and rotation that
 * OnTriggerEnter restores.
 */
using System.Collections;
using VALVINOR;
using UnityEngine;

public class ObstacleCtrl : CollisionableObject
{
    [SerializeField]
    private bool        m_IsPushable;
    [SerializeField]
    private bool        m_IsBreakable;
    [SerializeField]
    private ParticleSystem m_BrokenParticle;
    [SerializeField]
    private Animator    m_BrokenAnimator;
    /// <summary>
    /// Hits left before breaking; with the default of 2, the first hit only damages and the second
    /// breaks.
    /// </summary>
    [SerializeField]
    private int         m_BreakCount = 2;
    [SerializeField]
    private Transform   m_RotateObject;

    private Vector3     m_StartPos;
    private Vector3     m_StartEulear;

    public bool _isPushable
    {
        get { return m_IsPushable; }
    }

    public bool _isBreakable
    {
        get { return m_IsBreakable; }
    }

    public void initialize()
    {
        m_StartPos = transform.position;
        m_StartEulear = transform.eulerAngles;
    }

    public void receiveDamage()
    {
        // Decrements before comparing, so a starting value of 1 or less breaks on the first hit; a
        // value of 3 gives damage, damage, then break.
        if (--m_BreakCount <= 0)
        {
            showBrokenParticle();
            StartCoroutine(breakAsync());
        }
        else
        {
            damage();
        }
    }

    public void rotate(float iAngle)
    {
        if (m_RotateObject == null)
        {
            Debug.LogError("Error! \"RotateObject\" is null.");
            return;
        }

        // Turns about the object's forward axis, taken in world space, by iAngle degrees per call.
        m_RotateObject.Rotate(m_RotateObject.forward, iAngle, Space.World);
    }

    void Awake()
    {
        if (m_BrokenParticle != null)
        {
            // The effect stays hidden until showBrokenParticle turns it on.
            m_BrokenParticle.gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider iCollider)
    {
        ObstacleCtrl lObs = iCollider.GetComponent<ObstacleCtrl>();

        // Only a pushable obstacle touched by another obstacle resets, snapping back to the pose
        // from initialize, or to zero position and rotation if initialize never ran.
        if (_isPushable && lObs != null)
        {
            showBrokenParticle();
            transform.position = m_StartPos;
            transform.eulerAngles = m_StartEulear;
        }
    }

    private void showBrokenParticle()
    {
        if (m_BrokenParticle != null)
        {
            m_BrokenParticle.gameObject.SetActive(true);
            // Moved under this object's parent, keeping its local values, then placed at this
            // object's position, so it is not deactivated along with this object.
            m_BrokenParticle.transform.SetParent(transform.parent, false);
            m_BrokenParticle.transform.position = transform.position;
            m_BrokenParticle.Play();
        }
        // The sound plays even when no particle is assigned.
        SingletonMonoBehaviour<VALVINOR.SoundManagement.SoundManager>.GetInstance().playSE(ResourcePath.audio._se._breakRock);
    }

    private void damage()
    {
        if (m_BrokenAnimator != null)
        {
            m_BrokenAnimator.SetBool("IsDamaged", true);
        }
    }

    private IEnumerator breakAsync()
    {
        Collider lCollider = GetComponent<Collider>();
        if(lCollider != null)
        {
            // The collider is switched off first, so the breaking obstacle stops producing
            // contacts while it animates.
            lCollider.enabled = false;
        }
        if(m_BrokenAnimator != null)
        {
            m_BrokenAnimator.SetBool("IsBroken", true);
        }

        // Waits one frame after setting IsBroken before checking the animator state.
        yield return 0;
        // Ends when the current or next state on layer 0 is named Finished; without an animator
        // the loop is skipped and the object is hidden at once.
        while (m_BrokenAnimator != null &&
               !m_BrokenAnimator.GetCurrentAnimatorStateInfo(0).IsName("Finished") &&
               !m_BrokenAnimator.GetNextAnimatorStateInfo(0).IsName("Finished"))
        {
            yield return 0;
        }

        gameObject.SetActive(false);
    }
}
