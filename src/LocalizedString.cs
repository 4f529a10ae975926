/*
 * Serializable key and language name resolved to text through StringData. "Default" uses the
 * default lookup; any other value must be a SystemLanguage member name such as "English", or
 * Enum.Parse throws ArgumentException.
 */
using UnityEngine;
using System;

[Serializable]
public class LocalizedString
{
    public string _key;
    public string _language = "Default";

    /// <summary>
    /// 値の取得
    /// </summary>
    public string getValue()
    {
        if (_language == "Default")
        {
            return StringData.getStringValue(_key);
        }
        else
        {
            return StringData.getStringValue(_key, (SystemLanguage)Enum.Parse(typeof(SystemLanguage), _language));
        }
    }

    public override string ToString()
    {
        return getValue();
    }

}
