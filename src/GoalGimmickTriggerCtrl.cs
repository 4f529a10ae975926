/*
 * Gimmick trigger that also carries a switch key string, which is null until setSwitchKey is
 * called.
 */
using UnityEngine;

public class GoalGimmickTriggerCtrl : GimmickTriggerCtrl
{
    private string m_SwitchKey;

    public string _switchKey
    {
        get { return m_SwitchKey; }
    }

    public void setSwitchKey(string iSwitchKey)
    {
        m_SwitchKey = iSwitchKey;
    }
}
