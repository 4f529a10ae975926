/*
 * Shows a damage popup: play writes the amount with a leading minus into the text mesh, reveals
 * the animated object, starts the particles and sets the animator's isPlay flag for one frame.
 */
using UnityEngine;
using System.Collections;

public class DamagedEffectCtrl : MonoBehaviour
{
	[SerializeField] private ParticleSystem m_Particle;
	[SerializeField] private Animator m_Animation;
	[SerializeField] private TextMesh m_Text;


	public void play(int iDamage)
	{
		this.m_Text.text = string.Format("-{0:0}", iDamage);

		this.m_Animation.gameObject.SetActive(true);
		this.m_Particle.Play();
		this.StartCoroutine(this.playAnimatorAsync());
	}


	private IEnumerator playAnimatorAsync()
	{
		this.m_Animation.SetBool("isPlay", true);
		yield return 0;
		this.m_Animation.SetBool("isPlay", false);
	}


	private void Start()
	{
		this.m_Animation.gameObject.SetActive(false);
	}
}
