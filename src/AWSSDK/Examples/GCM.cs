/*
 * Bridges to a Java wrapper class through Unity's Android interop to register and unregister for
 * push messaging; each call opens the class, makes one static call and disposes it.
 */
using UnityEngine;

namespace AWSSDK.Examples
{
    public class GCM
    {
        private const string CLASS_NAME = "com.amazonaws.unity.AWSUnityGCMWrapper";

        public static void Register(System.Action<string> OnRegisterCallback, params string[] senderId)
        {
            using (AndroidJavaClass cls_GCM = new AndroidJavaClass(CLASS_NAME))
            {
                // Sender IDs are sent as one comma-joined string, so ("123", "456") becomes
                // "123,456".
                string senderIdStr = string.Join(",", senderId);
                Debug.Log(senderIdStr);
                string token = cls_GCM.CallStatic<string>("register", senderIdStr);

                if (OnRegisterCallback != null)
                {
                    OnRegisterCallback(token);
                }
            }
        }

        public static void Unregister()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass cls_GCM = new AndroidJavaClass(CLASS_NAME))
                {
                    cls_GCM.CallStatic("unregister");
                }
            }
        }
    }
}
