/*
 * Stage item carrying a boost type, set in the Inspector and read-only from outside, plus a public
 * boost value.
 */
using UnityEngine;

public class BoostItemCtrl : StageItemBase {
    [SerializeField]
    private BoostType m_BoostType;

    public BoostType _boostType
    {
        get { return m_BoostType; }
        private set { m_BoostType = value;  }
    }

    public float _boostValue;
}
