/*
 * Replays the "NewIcon" animation forever, waiting waitTime seconds after each time it stops
 * before playing it again.
 */
using System.Collections;
using UnityEngine;

/*================================================================================================*/
public class NewIconCtrl : MonoBehaviour
{
    [SerializeField]
    private Animation m_animation;

    [Header("Speed")]
    [SerializeField]
    private float waitTime;

    /*---------------------------------------------------------------------------------*/
    //Start
    /*---------------------------------------------------------------------------------*/
    void Start () {
        // Started by name, so it can also be stopped by the same string.
        StartCoroutine("NewIconAnimation");
    }

    /*---------------------------------------------------------------------------------*/
    private IEnumerator NewIconAnimation(){
        while (true)
        {
            // Checks once per frame; the wait happens only after the clip has finished.
            if (!m_animation.IsPlaying("NewIcon"))
            {
                yield return new WaitForSeconds(waitTime);
                m_animation.Play();
            }
            // Yields every frame so the endless loop never blocks the main thread.
            yield return null;
        }
    }
}
