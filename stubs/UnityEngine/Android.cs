// Engine stand-in: Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable).
// The app runs as a desktop player, so there is no Java VM. The bridge answers only the calls that
// copy text to the clipboard (the activity, runOnUiThread running its runnable at once,
// getSystemService("clipboard"), ClipData.newPlainText, setPrimaryClip), keeping the copied text in
// Clipboard and logging it, and the LocalPush plugin's notification permission (on at first):
// openNotificationConfiguration flips it, as the user would in the OS settings it opens, and
// getNotificationConfiguration answers it, both logged; other calls log a warning and return default values.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        // The text last copied to the clipboard (setPrimaryClip).
        internal static string Clipboard;
        // The device's notification permission for the app.
        internal static bool Notifications = true;

        private readonly string m_ClassName;
        private string m_Text;   // a ClipData's text

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        public FieldType GetStatic<FieldType>(string fieldName) { return As<FieldType>(Answer("GetStatic", fieldName, new object[0])); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return As<ReturnType>(Answer("Call", methodName, args)); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return As<ReturnType>(Answer("CallStatic", methodName, args)); }
        public void Call(string methodName, params object[] args) { Answer("Call", methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Answer("CallStatic", methodName, args); }

        public void Dispose() { }

        private static T As<T>(object value) { return value is T ? (T)value : default(T); }

        private object Answer(string what, string member, object[] args)
        {
            args = args ?? new object[0];
            string call = m_ClassName + "." + member;
            if (call == "com.unity3d.player.UnityPlayer.currentActivity") return new AndroidJavaObject("android.app.Activity");
            if (call == "android.app.Activity.runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable)
            {
                ((AndroidJavaRunnable)args[0])();
                return null;
            }
            if (call == "android.app.Activity.getSystemService" && args.Length == 1 && "clipboard".Equals(args[0]))
                return new AndroidJavaObject("android.content.ClipboardManager");
            if (call == "android.content.ClipData.newPlainText" && args.Length == 2)
                return new AndroidJavaObject("android.content.ClipData") { m_Text = args[1] as string };
            if (call == "android.content.ClipboardManager.setPrimaryClip" && args.Length == 1 && args[0] is AndroidJavaObject)
            {
                Clipboard = ((AndroidJavaObject)args[0]).m_Text;
                Application.CallLog("[Clipboard] " + Clipboard, "", LogType.Log);
                return null;
            }
            if (call == "dev.rue.co.jp.notify.LocalPush.openNotificationConfiguration" || call == "dev.rue.co.jp.notify.LocalPush.getNotificationConfiguration")
            {
                if (member == "openNotificationConfiguration") Notifications = !Notifications;
                Application.CallLog("[LocalPush] " + member + ": notifications " + (Notifications ? "on" : "off"), "", LogType.Log);
                return Notifications;
            }
            Application.CallLog("AndroidJavaObject(" + m_ClassName + ")." + what + "(\"" + member + "\"): no Java VM on this platform; returns the default value.",
                "", LogType.Warning);
            return null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
