/*
 * Holds debug stage settings (id, time limit, text data) in one asset that is loaded from
 * Resources on first access and cached in a static field.
 */
using UnityEngine;

public class DebugStage : ScriptableObject
{
    private const string resourcePath = "Sc11Stage/___Debug___/DebugStage";
    
    public int _stageId;
    public int _timeLimit;
    [TextAreaAttribute]
    public string _stageData;
    
    private static DebugStage m_InstanceValue;

    public static DebugStage instance
    {
        get
        {
            // If the load returns null, nothing is cached and the load is tried again on the next
            // access.
            if ( m_InstanceValue == null )
            {
                m_InstanceValue = Resources.Load<DebugStage> ( resourcePath );
            }
            return m_InstanceValue;
        }
    }
}
