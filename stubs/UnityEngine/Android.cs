// Engine stand-in: Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable).
// The app runs as a desktop player, so there is no Java VM: calls log a warning and return default values.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        public FieldType GetStatic<FieldType>(string fieldName) { Warn("GetStatic", fieldName); return default(FieldType); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { Warn("Call", methodName); return default(ReturnType); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { Warn("CallStatic", methodName); return default(ReturnType); }
        public void Call(string methodName, params object[] args) { Warn("Call", methodName); }
        public void CallStatic(string methodName, params object[] args) { Warn("CallStatic", methodName); }

        public void Dispose() { }

        private void Warn(string what, string member)
        {
            Application.CallLog("AndroidJavaObject(" + m_ClassName + ")." + what + "(\"" + member + "\"): no Java VM on this platform; returns the default value.",
                "", LogType.Warning);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
