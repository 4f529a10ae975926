/*
 * Component that stores a map entity set from outside and exposes it read-only through _entity.
 */
using UnityEngine;

public class MapObjectCtrl : MonoBehaviour
{
    private MMapVEntity m_Entity;

    public MMapVEntity _entity
    {
        get { return m_Entity; }
    }

    public void setEntity ( MMapVEntity iEntity )
    {
        m_Entity = iEntity;
    }
}
