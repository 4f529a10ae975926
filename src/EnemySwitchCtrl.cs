/*
 * Gimmick trigger that only holds what another component needs to spawn an enemy: its data entity,
 * the prefab, the spawn point, and the dials, first index, center and delegates passed in through
 * setInitializeEnemyData. It has no logic beyond the press handling inherited from
 * GimmickTriggerCtrl, and each value stays null or zero until its setter runs, so readers depend
 * on the setters having been called first.
 */
using UnityEngine;

public class EnemySwitchCtrl : GimmickTriggerCtrl
{
    private MEnemySwitchVEntity m_Entity;
    private GameObject m_SpawnResource;
    private SpawnPointCtrl m_SpawnPoint;

    private UnityEngine.Events.UnityAction m_InitializeEnemyEvent;
    private DialCtrl[] m_Dials;
    private int m_FirstIdx;
    private Transform m_Center;
    private GetPlayState m_PlayState;
    private GetMoveSpeed m_Speed;

    public string _switchKey
    {
        get
        {
            // Returns an empty string rather than null before setEntity is called, so key
            // comparisons need no null check.
            return (m_Entity == null) ? string.Empty : m_Entity.trigger_cd;
        }
    }

    public MEnemySwitchVEntity _entity
    {
        get
        {
            return m_Entity;
        }
    }

    public GameObject _spawnResource
    {
        get
        {
            return m_SpawnResource;
        }
    }

    public SpawnPointCtrl _spawnPoint
    {
        get
        {
            return m_SpawnPoint;
        }
    }

    public DialCtrl[] _dials
    {
        get
        {
            return m_Dials;
        }
    }

    public int _firstIdx
    {
        get
        {
            return m_FirstIdx;
        }
    }

    public Transform _center
    {
        get
        {
            return m_Center;
        }
    }

    public GetPlayState _playState
    {
        get
        {
            return m_PlayState;
        }
    }

    public GetMoveSpeed _speed
    {
        get
        {
            return m_Speed;
        }
    }

    public void setEntity(MEnemySwitchVEntity iEntity)
    {
        m_Entity = iEntity;
    }

    public void setSpawnResource(GameObject iResource)
    {
        m_SpawnResource = iResource;
    }

    public void setSpawnPoint(SpawnPointCtrl iSpawnPoint)
    {
        m_SpawnPoint = iSpawnPoint;
    }

    public void setInitializeEnemyData(DialCtrl[] iDials, int iFirstIdx, Transform iCenter, GetPlayState iPlayState, GetMoveSpeed iSpeed)
    {
        // The array reference is stored as passed, so later changes the caller makes to its
        // elements are seen here.
        m_Dials = iDials;
        // Index into the dial array; nothing here checks that it is in range.
        m_FirstIdx = iFirstIdx;
        m_Center = iCenter;
        m_PlayState = iPlayState;
        m_Speed = iSpeed;
    }
}
