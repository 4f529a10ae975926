/*
 * Holds a spawn point's code and its placement values (index, step number and division). The code
 * is set through setSpawnCd and the placement values through setPositionInfo, and both are read
 * back through read-only properties.
 */
using UnityEngine;

public class SpawnPointCtrl : MonoBehaviour {
	private string m_SpawnCd       = string.Empty;
	private GameObject m_SpawnResource = null;		// スポーンポイントリソース

	private int m_Index            = 0;
	private int m_StepNum          = 0;
	private int m_Division         = 0;

	public string _spawnCd {
		get { return m_SpawnCd; }
	}

	public int _index {
		get { return m_Index; }
	}

	public int _stepNum {
		get { return m_StepNum; }
	}

	public int _division {
		get { return m_Division; }
	}

	public void setSpawnCd( string iSpawnCd ) {
		m_SpawnCd = iSpawnCd;
	}

	public void setPositionInfo( int iIndex, int iStepNum, int iDivision ) {
		m_Index  = iIndex;
		m_StepNum  = iStepNum;
		m_Division = iDivision;
	}
}
