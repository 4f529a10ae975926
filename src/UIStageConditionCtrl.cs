/*
 * Shows exactly one kind of stage clear condition: score, clear keys or gimmick triggers. Each set
 * method activates its own child panel, hides the other two and initializes the active one. Each
 * update method only refreshes its child, so the matching set method must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStageConditionCtrl : MonoBehaviour {
	[SerializeField]
	private UIConditionScoreCtrl m_ConditionScore     = null;
	[SerializeField]
	private UIConditionClearKeyCtrl m_ConditionClearKey  = null;
	[SerializeField]
	private UIConditionGimmickCtrl m_ConditionGimmick = null;

	public UIStageConditionCtrl() {}

	/// <summary>
	/// The value passed as iLife is what the score panel displays.
	/// </summary>
	public void setScoreCondition( int iLife ) {
		m_ConditionScore.gameObject.SetActive( true );
		m_ConditionClearKey.gameObject.SetActive( false );
		m_ConditionGimmick.gameObject.SetActive( false );
		updateConditionScore( iLife );
	}

	public void updateConditionScore( int iLife ) {
		m_ConditionScore.setCondition( iLife );
	}

	public void setClearKeyCondition( Dictionary< string, int > iClearKeys ) {
		m_ConditionScore.gameObject.SetActive( false );
		m_ConditionClearKey.gameObject.SetActive( true );
		m_ConditionGimmick.gameObject.SetActive( false );
		m_ConditionClearKey.setClearKeys( iClearKeys );
	}

	/// <summary>
	/// The keys passed here must match those given to setClearKeyCondition, or the lookup in the
	/// child throws.
	/// </summary>
	public void updateClearKeyCondition( Dictionary< string, int > iClearKeys ) {
		m_ConditionClearKey.updateClearKeys( iClearKeys );
	}

	public void setGimmickTriggerCondition( GoalGimmickTriggerCtrl[] iGimmickTriggers ) {
		m_ConditionScore.gameObject.SetActive( false );
		m_ConditionClearKey.gameObject.SetActive( false );
		m_ConditionGimmick.gameObject.SetActive( true );
		m_ConditionGimmick.setGoalGimmickTriggers( iGimmickTriggers );
	}

	/// <summary>
	/// Group visibility decided during setup is left unchanged here; only the remaining counts are
	/// refreshed.
	/// </summary>
	public void updateGimmickTriggerCondition( GoalGimmickTriggerCtrl[] iGimmickTriggers ) {
		m_ConditionGimmick.updateGoalGimmickTriggers( iGimmickTriggers );
	}
}
