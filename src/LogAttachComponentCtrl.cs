/*
 * Runs a coroutine that waits one second at a time, forever.
 */
using UnityEngine;
using System.Collections;

public class LogAttachComponentCtrl : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
        while (true)
        {
            yield return new WaitForSeconds(1f);
        }
	}
}
