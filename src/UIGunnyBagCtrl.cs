/*
 * Shows a count next to each serialized label; the indexer reads or writes a single count, and
 * every write redraws all labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGunnyBagCtrl : MonoBehaviour {
	[SerializeField]
	private Text[] m_Items = null;
	private int[] m_Counts = null;

	public int this[int i] {
		get { return m_Counts[i]; }
		set { m_Counts[i] = value; Refresh(); }
	}
	private void Awake() {
		m_Counts = new int[m_Items.Length];
		Refresh ();
	}

	private void Refresh() {
		for (int i = 0; i < m_Items.Length; i++) {
			// Counts are zero-padded to two digits, so 5 shows as x05, while three-digit values
			// show in full.
			m_Items [i].text = string.Format ("x{0:00}", m_Counts[i]);
		}
	}
}
