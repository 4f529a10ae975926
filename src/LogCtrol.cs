/*
 * Appends every non-empty Unity log message, with a newline, to a UI Text, subscribing in Awake
 * and unsubscribing in OnDestroy; stack traces and log types are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogCtrol : MonoBehaviour
{
    [SerializeField]
    private Text m_textUI;

    void Awake()
    {
        Application.logMessageReceived += OnLogMessage;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= OnLogMessage;
    }

    private void OnLogMessage(string i_logText, string i_stackTrace, LogType i_type)
    {
        if (string.IsNullOrEmpty(i_logText))
        {
            return;
        }

        m_textUI.text += i_logText;
        m_textUI.text += System.Environment.NewLine;
    }
}
