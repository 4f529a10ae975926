/*
 * Displays the score condition value as a plain number.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConditionScoreCtrl : MonoBehaviour {
	[SerializeField]
	private Text m_Score = null;

	public UIConditionScoreCtrl() {}

	public void setCondition( int iScore ) {
		m_Score.text = iScore.ToString();
	}
}
