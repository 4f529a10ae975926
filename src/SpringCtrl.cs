using UnityEngine;
using System.Collections;

public class SpringCtrl : CollisionableObject
{
	private Animator m_Animator;

	private float m_FixTime
	{
		get{return VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._fixTime;}
	}


	public void playAnimation()
	{
		this.StartCoroutine(this.playAnimationAsync());
	}


	private void Awake()
	{
		this.m_Animator = this.GetComponent<Animator>();
	}


	/// <summary>
	/// Plays the spring clip, then switches to "Empty" after 1.5 seconds so the spring can be
	/// retriggered.
	/// </summary>
	private IEnumerator playAnimationAsync()
	{
		this.m_Animator.Play("Take 001");
		yield return new WaitForSeconds(1.5f);
		this.m_Animator.Play("Empty");

	}

	private void Update()
	{
#if UNITY_EDITOR
		// In the editor, the space key triggers the spring directly from Update.
		if(Input.GetKeyDown(KeyCode.Space))
		{
			this.playAnimation();
		}
#endif
	}
}
