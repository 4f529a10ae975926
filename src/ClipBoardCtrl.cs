/*
 * Copies a string to the Android clipboard as plain text through JNI calls, posting the clipboard
 * service lookup and setPrimaryClip to the current activity's UI thread; it relies on Android-only
 * classes.
 */
using UnityEngine;
 
public class ClipBoardCtrl : MonoBehaviour
{
 	public void exportString(string iExportData){
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject aActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		aActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {		
			AndroidJavaObject aClipBoard = aActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");
			AndroidJavaClass aClipData = new AndroidJavaClass("android.content.ClipData");
			AndroidJavaObject aClip =
			aClipData.CallStatic<AndroidJavaObject>("newPlainText", "clip text"
					, iExportData);
			aClipBoard.Call("setPrimaryClip", aClip);
		}));
	}
}
