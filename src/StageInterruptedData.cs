/*
 * Keeps a record of a stage that was left unfinished, made of its stage id and the boosts used,
 * stored as JSON in PlayerPrefs under one key. The static methods check for, read, write and
 * delete that single entry. addUsedBoost stores each boost as its own JSON string inside the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageInterruptedData : ScriptableObject
{
    /// <summary>
    /// The key is the type's full name, so renaming or moving the class leaves earlier saves under
    /// a different key.
    /// </summary>
    public static string s_SaveKey { get { return typeof ( StageInterruptedData ).ToString(); } }

    [SerializeField]
    private int m_StageId;
    [SerializeField]
    private List<string> m_UsedBoosts;

    public static bool hasInterrupted ()
    {
        return PlayerPrefs.HasKey ( s_SaveKey );
    }

    public static StageInterruptedData load ()
    {
        var interruptedData = CreateInstance<StageInterruptedData>();
        string data = PlayerPrefs.GetString ( s_SaveKey );
        // The JSON overwrites the fields of a fresh instance; fields missing from it keep the
        // values set on creation.
        JsonUtility.FromJsonOverwrite ( data, interruptedData );
        return interruptedData;
    }

    public static void delete ()
    {
        if ( PlayerPrefs.HasKey ( s_SaveKey ) )
        {
            PlayerPrefs.DeleteKey ( s_SaveKey );
        }
    }

    public static void save ( StageInterruptedData iInterrupteddata )
    {
        string data = JsonUtility.ToJson ( iInterrupteddata );
        PlayerPrefs.SetString ( s_SaveKey, data );
    }

    public int _stageId
    {
        get { return m_StageId; }
    }

    public List<string> _usedBoosts
    {
        get { return m_UsedBoosts; }
    }

    private void Awake ()
    {
        // CreateInstance runs Awake, so the list exists before load fills it or addUsedBoost
        // appends to it.
        m_UsedBoosts = new List<string>();
    }

    public void setStageId ( int iStageId )
    {
        m_StageId = iStageId;
    }

    public void addUsedBoost ( TUserItemBoostVEntity iBoost )
    {
        // Each entry is a JSON string of one boost, so whoever reads the list has to parse each
        // string back into an entity.
        string data = JsonUtility.ToJson ( iBoost );
        m_UsedBoosts.Add ( data );
    }
}
