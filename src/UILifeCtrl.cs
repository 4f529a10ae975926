/*
 * Shows the life count as x followed by the number, and plays a life animation on this object's
 * Animation component according to the limit state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILifeCtrl : MonoBehaviour {
	[SerializeField]
	private Text m_Life = null;
		
	public void setLife(int iLife) {
		m_Life.text = string.Format ("x{0:0}", iLife);
	}
	public void setLimitState(LimitState iState) {
		switch (iState) {
		case LimitState.Few:
			GetComponent<Animation> ().Play ("FewLife");
			break;
		case LimitState.Over:
			GetComponent<Animation> ().Play ("OverLife");
			break;
		// Any state other than Few or Over plays DefaultLife.
		default:
			GetComponent<Animation> ().Play ("DefaultLife");
			break;
		}
	}
}
