// Stand-in for Firebase Analytics (the Firebase Unity SDK's analytics service): an event is not sent
// anywhere, it is written to the log. Only the member AppCtrl calls.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Debug.Log(string.Format("[FirebaseAnalytics] LogEvent {0} {1}={2}", name, parameterName, parameterValue));
        }
    }
}
