/*
 * Animates a row of loading objects as a wave, each bouncing up and back in turn every m_WaitTime
 * seconds. After the fourteenth, the cycle pauses for m_RestartTime and starts again.
 */
using UnityEngine;
using System.Collections;

public class LoadingCtrl : MonoBehaviour {

	public float m_Height = 85f;
	public float m_UpTime = 0.2f;
	public float m_DownTime = 0.4f;
	public float m_RestartTime = 1.5f;
	public float m_WaitTime = 0.035f;

	private int counter;
	private const int MAX = 14;
	
	public System.Collections.Generic.List<GameObject> objs;

	public System.Collections.Generic.List< UnityEngine.UI.Image > _imageCharacter;

	void OnEnable() {

		foreach (UnityEngine.UI.Image image in _imageCharacter) {
			ImageSizeFitter.Fit(image, image.rectTransform.sizeDelta.x, image.rectTransform.sizeDelta.y);
		}

		StartCoroutine(countTimer(0.1f));

	}

	IEnumerator countTimer(float iSeconds) {
		yield return new WaitForSeconds(iSeconds);
		StartCoroutine(anim());
	}

	IEnumerator anim() {

		// objs needs at least MAX entries, since counter indexes it from 0 through 13.
		if (counter == MAX) {
			counter = 0;
			yield return new WaitForSeconds(m_RestartTime);
		}

		float[] ys = new float[]{m_Height,0f,0f};
		float[] times = new float[]{m_UpTime,0.1f,m_DownTime};
		LeanTweenCtrl.MoveLocalY(objs[counter], ys, times );
		counter++;
		
		StartCoroutine("countTimer", m_WaitTime);
		
	}
	
	void OnDisable() {
		
		// Resetting here makes the wave start again from the first object when the component is
		// re-enabled.
		counter = 0;
		
	}
	
}
