/*
 * Mirrors a static log string into a scroll view's Text and scrolls to the bottom after each
 * change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ManageScroll : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance; Log appends one line here and also writes it to the Unity console.
	/// </summary>
	public static string Logs = string.Empty;

	private ScrollRect scrollRect;
	private Text textLog;
	private string oldLogs = string.Empty;

	void Start()
	{
		scrollRect = this.gameObject.GetComponent<ScrollRect>();
        textLog = scrollRect.content.GetComponentInChildren<Text>();
	}

	void Update()
	{
		if (scrollRect != null && Logs != oldLogs)
		{
			textLog.text = Logs;

			// Setting verticalNormalizedPosition to 0 (the bottom) waits five frames, so it takes
			// effect after the new text has been applied.
			StartCoroutine(DelayMethod(5, () =>
			{
				scrollRect.verticalNormalizedPosition = 0f;
			}));

			oldLogs = Logs;
		}
	}

	public static void Log(string logText)
	{
		Logs += logText + "\n";

		Debug.Log(logText);
	}

	private IEnumerator DelayMethod(int delayFrameCount, System.Action action)
	{
		for (int i = 0; i < delayFrameCount; i++)
		{
			yield return null;
		}
		action();
	}
}
