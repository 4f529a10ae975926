using VALVINOR;
using System.Collections;
using UnityEngine;

/// <summary>
/// A pit trap that plays its animation, then goes back to the "Empty" state after 1.5 seconds.
/// </summary>
public class PitfallsCtrl : CollisionableObject
{
    private Animator    m_Animator;
    private float m_FixTime
    {
        get { return SingletonMonoBehaviour<SceneCtrl>.GetInstance()._fixTime; }
    }

	public void playAnimation()
    {
        StartCoroutine(playAnimationAsync());
    }
	
	void Awake()
    {
        m_Animator = GetComponent<Animator>();
	}

    IEnumerator playAnimationAsync()
    {
        m_Animator.Play("Take 001");
        yield return new WaitForSeconds(1.5f);
        m_Animator.Play("Empty");
    }

    void Update()
    {
#if UNITY_EDITOR
        // In the editor, pressing Space triggers the animation.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            playAnimation();
        }
#endif
    }
}
