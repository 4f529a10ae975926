/*
 * Exposes methods that play this object's particle system, play the login-bonus sound effect and
 * forward a finish trigger to onAnimationFinish.
 */
using UnityEngine;
using VALVINOR;
using VALVINOR.SoundManagement;
using UnityEngine.Events;

public class FinishAnimationCtrl : MonoBehaviour
{
    public UnityAction onAnimationFinish;

    /// <summary>
    /// onAnimationFinish must be assigned before this runs.
    /// </summary>
    void OnFinishAnimationTrigger() {
        onAnimationFinish();
    }

    public void OnPirticle() {
        gameObject.GetComponent<ParticleSystem>().Play();
    }

    public void playSE() {
        SoundManager soundManager = SingletonMonoBehaviour<SoundManager>.GetInstance();
        ResourcePath.Audio _audio = ResourcePath.audio;
        soundManager.playSE(_audio._se._getLoginBonus);
    }

}
