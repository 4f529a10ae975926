/*
 * Asset holding the list of scenes, loaded lazily from Resources under "BuildScenes" and cached in
 * a static, with lookups by index or name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BuildScenes : ScriptableObject
{
    static BuildScenes instanceValue;
    public List<BuildScene> _scenes;

    public static BuildScenes instance
    {
        get
        {
            if( instanceValue == null )
            {
                instanceValue = Resources.Load<BuildScenes>( "BuildScenes" );
            }

            return instanceValue;
        }
    }

    /// <summary>
    /// Returns the first matching entry, or null when none matches.
    /// </summary>
    public BuildScene getBuildScene( int iIndex )
    {
        return _scenes.Where( scene => scene._index == iIndex ).FirstOrDefault();
    }

    public BuildScene getBuildScene( string iSceneName )
    {
        return _scenes.Where( scene => scene._name == iSceneName ).FirstOrDefault();
    }

    public bool isBuildScene( int iIndex )
    {
        return _scenes.Where( scene => scene._index == iIndex).FirstOrDefault() != null;
    }

    public bool isBuildScene( string iSceneName )
    {
        return _scenes.Where(scene => scene._name == iSceneName).FirstOrDefault() != null;
    }


    /// <summary>
    /// Available from the inspector's context menu; orders entries by ascending index, so indexes
    /// 3, 1, 2 become 1, 2, 3.
    /// </summary>
    [ContextMenu( "Sort" )]
    public void sort()
    {
        _scenes.Sort((a, b) => { return a._index - b._index; } );
    }
}
