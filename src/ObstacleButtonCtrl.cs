/*
 * Gimmick trigger that holds the data entity, spawn point and prefab read by other components
 * through its properties. Each value is set by its own setter and stays null until then; press
 * handling comes from GimmickTriggerCtrl.
 */
using UnityEngine;

public class ObstacleButtonCtrl : GimmickTriggerCtrl
{
    private SpawnPointCtrl m_SpawnPoint;
    private MObstacleButtonVEntity m_Entity;
    private GameObject m_SpawnResource;

    public MObstacleButtonVEntity _entity
    {
        get
        {
            return m_Entity;
        }
    }

    public SpawnPointCtrl _spawnPoint
    {
        get
        {
            return m_SpawnPoint;
        }
    }

    public GameObject _spawnResource
    {
        get
        {
            return m_SpawnResource;
        }
    }

    public void setEntity(MObstacleButtonVEntity iEntity)
    {
        m_Entity = iEntity;
    }

    public void setSpawnPoint(SpawnPointCtrl iSpawnPoint)
    {
        m_SpawnPoint = iSpawnPoint;
    }

    public void setSpawnResource(GameObject iResource)
    {
        m_SpawnResource = iResource;
    }
}
