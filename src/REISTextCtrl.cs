/*
 * Holds one text row in the area list and sets it to the given string, which REISDetailCtrl passes
 * as a stage name.
 */
using UnityEngine;
using UnityEngine.UI;

public class REISTextCtrl : MonoBehaviour {

	[SerializeField] private Text m_REISTxt = null;

	/// <summary>
	/// エリア名を更新する
	/// </summary>
	public void setREISTxt(string iAreaTxt)
	{
		m_REISTxt.text = iAreaTxt;
	}

}
