/*
 * Ladder trigger whose target code is the trigger_cd of its button entity, or an empty string
 * before setEntity is called.
 */
using UnityEngine;

public class LadderButtonCtrl : LadderGimmickTriggerCtrl
{
    private MRandLadderButtonVEntity m_Entity;

    public override string _targetCd
    {
        get
        {
            return (m_Entity == null) ? string.Empty : m_Entity.trigger_cd;
        }
    }

    public void setEntity(MRandLadderButtonVEntity iEntity)
    {
        m_Entity = iEntity;
    }
}
