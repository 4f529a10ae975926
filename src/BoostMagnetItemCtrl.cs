/*
 * Pulls a target transform toward an avatar over half a second using circular easing, then removes
 * this component. startRotate only launches the coroutine, and the avatar's position is read again
 * on every frame, so the target's end point follows an avatar that is moving.
 */
using UnityEngine;
using System.Collections;
using BR.Easing;

public class BoostMagnetItemCtrl : MonoBehaviour
{
    public void startRotate(Transform iCenter, Transform iAvatar, Transform iTarget)
    {
        StartCoroutine(rotateAsync(iCenter, iAvatar, iTarget));
    }

    private float calcAngle(Transform iCenter, Transform iTarget)
    {
        return Mathf.Atan2((iTarget.position - iCenter.position).z, (iTarget.position - iCenter.position).x) * Mathf.Rad2Deg;
    }

    private IEnumerator rotateAsync(Transform iCenter, Transform iAvatar, Transform iTarget)
    {
        const float duration = 0.5f;
        // The start point is captured once, so later moves of the target by other code are
        // overwritten each frame.
        Vector3 fromPos = iTarget.position;
        for (float i = 0; i < duration; i += Time.deltaTime)
        {
            // Read every frame rather than once, so the end point tracks the avatar while it
            // moves.
            Vector3 toPos = iAvatar.position;
            iTarget.position = new Vector3(
                Easing.InCirc(i, duration, toPos.x, fromPos.x),
                Easing.InCirc(i, duration, toPos.y, fromPos.y),
                Easing.InCirc(i, duration, toPos.z, fromPos.z));

            yield return 0;
        }
        // Destroys only this component, not the GameObject it is attached to.
        Destroy(this);
    }
}
