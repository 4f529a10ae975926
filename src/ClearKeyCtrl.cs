/*
 * Stage item that stores a clear key string, which stays null until setClearKey is called and is
 * read through _clearKey.
 */
using UnityEngine;

public class ClearKeyCtrl : StageItemBase
{
    private string m_ClearKey;

    public string _clearKey
    {
        get { return m_ClearKey; }
    }

    public void setClearKey(string iClearKey)
    {
        m_ClearKey = iClearKey;
    }
}
