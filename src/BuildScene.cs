/*
 * Serializable pair of scene name and index, with the Resources path of the scene prefab built
 * from the name.
 */
using UnityEngine;
using System;

[Serializable]
public class BuildScene
{
    public string _name;
    public int    _index;

    public BuildScene( int iIndex, string iName  )
    {
        _name = iName;
        _index = iIndex;
    }

    public string _resourcePath
    {
        get
        {
            return "Scenes/" + _name;
        }
    }

}
