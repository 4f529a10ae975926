/*
 * Shows how many switch and toggle goal triggers a stage has. The setup counts all triggers of
 * each type and hides a group that has none. Updates then count only triggers that are not yet on,
 * so the labels show what remains.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIConditionGimmickCtrl : MonoBehaviour {
	[Header( "Switch" )]
	[SerializeField]
	private GameObject m_SwitchParent     = null;
	[SerializeField]
	private Text m_SwitchCount            = null;

	[Header( "Toggle" )]
	[SerializeField]
	private GameObject m_ToggleParent     = null;
	[SerializeField]
	private Text m_ToggleCount            = null;

	public UIConditionGimmickCtrl() {}

	public void setGoalGimmickTriggers( GoalGimmickTriggerCtrl[] iGimmickTriggers ) {
		int switchCount = iGimmickTriggers.Count( arg => arg._type == GimmickTriggerType.Switch );
		int toggleCount = iGimmickTriggers.Count( arg => arg._type == GimmickTriggerType.Toggle );

		// A group hidden here stays hidden, because the update method sets only the text and never
		// reactivates it.
		if( switchCount == 0 ) {
			m_SwitchParent.SetActive( false );
		} else {
			m_SwitchCount.text = string.Format( "x{0:0}", Mathf.Max( 0, switchCount ) );
		}

		if( toggleCount == 0 ) {
			m_ToggleParent.SetActive( false );
		} else {
			m_ToggleCount.text = string.Format( "x{0:0}", Mathf.Max( 0, toggleCount ) );
		}
	}

	public void updateGoalGimmickTriggers( GoalGimmickTriggerCtrl[] iGimmickTriggers ) {
		// For example, 3 switches with one already on shows "x2".
		int switchCount = iGimmickTriggers.Count( arg => arg._type == GimmickTriggerType.Switch && !arg._isOn );
		int toggleCount = iGimmickTriggers.Count( arg => arg._type == GimmickTriggerType.Toggle && !arg._isOn );

		m_SwitchCount.text = string.Format( "x{0:0}", Mathf.Max( 0, switchCount ) );
		m_ToggleCount.text = string.Format( "x{0:0}", Mathf.Max( 0, toggleCount ) );
	}
}
