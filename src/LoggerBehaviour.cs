/*
 * Implements Unity's ILogger by sending each message to a server through UserDataCtrl.sendLogAsync
 * instead of the console. Because logHandler starts as this instance, every overload funnels into
 * the LogFormat taking a context. That overload formats the text and hands it to SendLog. SendLog
 * runs the upload as a coroutine on one hidden APILoggerObject, shared by all instances, created
 * on first use and kept across scene loads. Tag arguments are accepted but not sent.
 */
using UnityEngine;
using System.Collections;

public class APILogger : ILogger, ILogHandler
{
    private static APILoggerObject s_APILogger;

    public LogType filterLogType { get; set; }
    public bool logEnabled { get; set; }
    public ILogHandler logHandler { get; set; }

    
    public APILogger() {
        logHandler = this;
    }

    

    public bool IsLogTypeAllowed(LogType logType) {
        // Every log type passes except the one equal to filterLogType.
        return logType != filterLogType;
    }

    public void Log(object message) {
        logHandler.LogFormat(LogType.Log, null, message.ToString());
    }
    
    public void Log(string tag, object message) {
        logHandler.LogFormat(LogType.Log, null, message.ToString());
    }

    public void Log(LogType logType, object message) {
        logHandler.LogFormat(logType, null, message.ToString());
    }

    public void Log(string tag, object message, Object context) {
        logHandler.LogFormat(LogType.Log, context, message.ToString());
    }

    public void Log(LogType logType, string tag, object message) {
        logHandler.LogFormat(logType, null, message.ToString());
    }

    public void Log(LogType logType, object message, Object context) {
        logHandler.LogFormat(logType, context, message.ToString());
    }

    public void Log(LogType logType, string tag, object message, Object context) {
        logHandler.LogFormat(logType, context, message.ToString());
    }

    public void LogError(object message) {
        logHandler.LogFormat(LogType.Error, null, message.ToString());
    }

    public void LogError(string tag, object message) {
        logHandler.LogFormat(LogType.Error, null, message.ToString());
    }

    public void LogError(string tag, object message, Object context) {
        logHandler.LogFormat(LogType.Error, context, message.ToString());
    }

    public void LogException(System.Exception exception) {
        logHandler.LogFormat(LogType.Exception, null, exception.Message);
        // This overload sends the message and then rethrows the exception; the overload taking a
        // context only sends it.
        throw exception;
    }

    public void LogFormat(LogType logType, string format, params object[] args) {
        logHandler.LogFormat(logType, null, format, args);
    }

    public void LogWarning(object message) {
        logHandler.LogFormat(LogType.Warning, null, message.ToString());
    }

    public void LogWarning(string tag, object message) {
        logHandler.LogFormat(LogType.Warning, null, message.ToString());
    }

    public void LogWarning(string tag, object message, Object context) {
        logHandler.LogFormat(LogType.Warning, context, message.ToString());
    }

    public void LogException(System.Exception exception, Object context) {
        SendLog(LogType.Exception, exception.Message);
    }

    public void LogFormat(LogType logType, Object context, string format, params object[] args) {
        // string.Format runs only when arguments are given, so a message such as "a{b}" logged
        // through Log is sent as is instead of throwing a FormatException.
        SendLog(logType, args != null && args.Length > 0 ? string.Format(format, args) : format);
    }

    private void SendLog(LogType logType, string message) {
        // The object exists to run coroutines, because this class is not a MonoBehaviour;
        // DontDestroyOnLoad keeps pending uploads alive across scene changes.
        if (s_APILogger == null) {
            s_APILogger = new GameObject("API Logger").AddComponent<APILoggerObject>();
            Object.DontDestroyOnLoad(s_APILogger.gameObject);
        }
        s_APILogger.StartCoroutine(SendLogAsync(logType, message));
    }

    private IEnumerator SendLogAsync(LogType logType, string message) {
        // Maps the log type to a one-letter code; Error and Exception share E, and types outside
        // the switch stay "-1".
        string type = "-1";
        switch(logType) {
            case LogType.Log:       type = "I"; break;
            case LogType.Warning:   type = "W"; break;
            case LogType.Error:     type = "E"; break;
            case LogType.Exception: type = "E"; break;
            case LogType.Assert:    type = "D"; break;
        }
        var dataCtrl = new UserDataCtrl();
        var user = dataCtrl.getUser();
        // With no user loaded, logs are still sent under user id -1.
        int userId = user != null ? user.user_id : -1;
        yield return dataCtrl.sendLogAsync(userId, type, message);
    }
}

public sealed class APILoggerObject : MonoBehaviour {

    public APILoggerObject() {
    }
}
