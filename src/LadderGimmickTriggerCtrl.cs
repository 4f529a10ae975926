/*
 * Base for ladder triggers; the target code is an empty string unless a subclass overrides it.
 */
using UnityEngine;

public class LadderGimmickTriggerCtrl : GimmickTriggerCtrl {
	public virtual string _targetCd
    {
        get
        {
            return string.Empty;
        }
    }
}
