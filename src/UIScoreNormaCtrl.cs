/*
 * A single score target marker that stores its target value and shows or hides an achieved
 * indicator; the indicator is hidden in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScoreNormaCtrl : MonoBehaviour {
	[SerializeField]
	private GameObject m_Achieved = null;

	/// <summary>
	/// The cast relies on this object having a RectTransform, which UI objects have.
	/// </summary>
	public RectTransform _rectTransform { get { return (RectTransform)transform; } }
	public int _norma { get; private set; }

	public void setNorma(int iNorma) {
		_norma = iNorma;
	}

	public void setAchieved(bool iIsAchieved) {
		m_Achieved.SetActive (iIsAchieved);
	}

	private void Start() {
		m_Achieved.SetActive (false);
	}

}
