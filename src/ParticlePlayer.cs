/*
 * Exposes play so an event can start the assigned particle system.
 */
using UnityEngine;

public class ParticlePlayer : MonoBehaviour {
	public ParticleSystem _particle;

	public void play() {
		_particle.Play();
	}
}
