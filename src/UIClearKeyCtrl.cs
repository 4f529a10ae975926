/*
 * Displays a clear-key count as "x" followed by the number; for example, 3 shows "x3".
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClearKeyCtrl : MonoBehaviour {
	[SerializeField]
	private Text m_Count = null;

	public UIClearKeyCtrl() {}

	public void setCount( int iCount ) {
		m_Count.text = string.Format( "x{0:0}", iCount );
	}
}
