/*
 * Tracks whether the ID and password input fields both hold text and reports the combined result
 * through one registered callback. Each change handler strips trailing whitespace from its field,
 * records whether anything is left, and then passes the callback true only when both fields are
 * non-empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IdIssuanceInputCtrl : MonoBehaviour
{
    Action<bool> m_ChangeInputValueCallback;

    bool m_IdValidFlag = false;
    bool m_PasswordValidFlag = false;

    [SerializeField]
    InputField _textIDInput;

    [SerializeField]
    InputField _textPasswordInput;

    public string InputFieldIdText
    {
        get
        {
            return _textIDInput.text;
        }
    }

    public string InputFieldPasswordText
    {
        get
        {
            return _textPasswordInput.text;
        }
    }

    /// <summary>
    /// The callback must be registered here before either change handler runs, because
    /// setInteractable invokes it directly.
    /// </summary>
    public void changeInput(Action<bool> iCallback)
    {
        m_ChangeInputValueCallback = iCallback;
    }

    public void changeIDValue()
    {
        //末尾が空白だった場合に除去する
        _textIDInput.text = _textIDInput.text.TrimEnd();
        // Only trailing whitespace is removed, so "abc  " becomes "abc" and counts as filled, "
        // " becomes empty and counts as empty, and leading spaces are kept and count.
        if (_textIDInput.text.Length != 0)
        {
            m_IdValidFlag = true;
        }
        else
        {
            m_IdValidFlag = false;
        }
        setInteractable();
    }

    public void changePasswordValue()
    {
        //末尾が空白だった場合に除去する
        _textPasswordInput.text = _textPasswordInput.text.TrimEnd();
        if (_textPasswordInput.text.Length != 0)
        {
            m_PasswordValidFlag = true;
        }
        else
        {
            m_PasswordValidFlag = false;
        }
        setInteractable();
    }

    private void setInteractable()
    {
        // For example, a filled ID with an empty password passes false, and true is passed only
        // once both flags are set.
        m_ChangeInputValueCallback(m_IdValidFlag && m_PasswordValidFlag);
    }
}
