/*
 * Shows the current score as text and as a fill gauge, with a marker placed along the gauge for
 * each score target. setScoreNormas must run before setScore, because it builds the marker array
 * and sets the maximum that scales the gauge. Each setScore call marks every target at or below
 * the score as achieved.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScoreCtrl : MonoBehaviour {
	[SerializeField]
	private Text m_Text = null;
	[SerializeField]
	private Image m_Gauge = null;
	[SerializeField]
	private UIScoreNormaCtrl m_NormaRes = null;
	private UIScoreNormaCtrl[] m_Normas = null;
	private int m_Max;

	public void setScore(int iScore) {
		m_Text.text = iScore.ToString();
		foreach (UIScoreNormaCtrl norma in m_Normas) {
			norma.setAchieved (iScore >= norma._norma);
		}
		// The fill is the score divided by the largest target: a score of 300 against targets 200,
		// 400 and 600 gives 0.5. Image clamps anything above 1.
		m_Gauge.fillAmount = (1f / m_Max) * iScore;
	}

	public void setScoreNormas(params int[] iNormas) {
		m_Max = Mathf.Max (iNormas);
		m_Normas = new UIScoreNormaCtrl[iNormas.Length];
		for(int i = 0; i < iNormas.Length; i++) {
			UIScoreNormaCtrl norma = Instantiate (m_NormaRes.gameObject).GetComponent<UIScoreNormaCtrl>();
			// Each marker starts at the gauge's left edge (its center minus half its width) and
			// moves right by width times target divided by the maximum, so the largest target sits
			// at the right edge. For example, target 200 with a maximum of 400 on a 600-wide gauge
			// lands 300 to the right of the left edge.
			norma._rectTransform.anchoredPosition = m_Gauge.rectTransform.anchoredPosition - Vector2.right * m_Gauge.rectTransform.rect.width * 0.5f + Vector2.right * m_Gauge.rectTransform.rect.width * (1f / m_Max) * iNormas [i];
			norma.name = string.Format ("Norma {0:0}", i + 1);
			norma._rectTransform.SetParent (transform, false);
			norma.gameObject.SetActive (true);
			norma.setNorma (iNormas [i]);
			norma.setAchieved (false);
			m_Normas [i] = norma;
		}
	}

	private void Awake() {
		if (m_Text == null) {
			m_Text = GetComponent<Text> ();
		}
		m_Text.text = "0";
		// The template marker is hidden here, and each clone is activated on its own in
		// setScoreNormas.
		m_NormaRes.gameObject.SetActive (false);
	}
}
