/*
 * Reads the same entity type as the ladder switch: the target code is switch_cd, or an empty
 * string until setEntity is called.
 */
using UnityEngine;

public class LadderToggleCtrl : LadderGimmickTriggerCtrl
{
    private MStageLadderSwitchVEntity m_Entity;

    public override string _targetCd
    {
        get
        {
            return (m_Entity == null) ? string.Empty : m_Entity.switch_cd;
        }
    }

    public void setEntity(MStageLadderSwitchVEntity iEntity)
    {
        m_Entity = iEntity;
    }
}
