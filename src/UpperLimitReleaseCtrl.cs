/*
 * Sets up an upper-limit-release panel for one of three call types. Each type activates its own
 * description entry. Types 0 and 2 show the increase with "UP" and the gold cost, while type 1
 * shows the plain number and hides the gold display.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpperLimitReleaseCtrl : MonoBehaviour {

	[SerializeField]
	public GameObject _haveGoldObject;

	[SerializeField]
	public Text _uppeLimitReleaseNum;

	[SerializeField]
	public Text _needGoldNum;

	[SerializeField]
	public Text[] _viewDescription;

	/// <summary>
	/// Initializes the setting.
	/// </summary>
	/// <param name="iExtBoxMoney">I ext box money.</param>
	public void initializeSetting (int iCallType, int iExtBoxUpNum, int iExtBoxMoney) {

		// Other call types change nothing; entries are only ever activated here, never
		// deactivated.
		switch (iCallType) {
			
			case 0:
				_viewDescription [0].gameObject.SetActive (true);
				_uppeLimitReleaseNum.text = iExtBoxUpNum + "UP";
				_needGoldNum.text = iExtBoxMoney.ToString();
				break;

			case 1:
				_viewDescription [1].gameObject.SetActive (true);
				_uppeLimitReleaseNum.text = iExtBoxUpNum.ToString();
				_haveGoldObject.SetActive (false);
				break;

			case 2:
				_viewDescription [2].gameObject.SetActive (true);
				_uppeLimitReleaseNum.text = iExtBoxUpNum + "UP";
				_needGoldNum.text = iExtBoxMoney.ToString();
				break;

			default :
				break;
		}
	}	
}
