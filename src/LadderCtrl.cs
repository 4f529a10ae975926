/*
 * Sets up a ladder between two dials. initialize raises the top end to the dial spacing, passes
 * each LadderElement end its partner end and a dial index, and keeps the ladder active only when
 * no switch key is set. setSwitchKey must therefore run before initialize for the key to hide the
 * ladder. setColorCode selects one of five materials.
 */
using UnityEngine;

public class LadderCtrl : MonoBehaviour {
	[SerializeField]
	private Material m_LadderMat_Red = null;
	[SerializeField]
	private Material m_LadderMat_Blue = null;
	[SerializeField]
	private Material m_LadderMat_Yellow = null;
	[SerializeField]
	private Material m_LadderMat_Green = null;
	[SerializeField]
	private Material m_LadderMat_Purple = null;
	[SerializeField]
	private Renderer m_Renderer = null;

	public LadderElement _top     = null;
	public LadderElement _bottom  = null;

	private string m_LadderCd  = string.Empty;
	private string m_SwitchKey = string.Empty;
	private LineRenderer m_Line = null;
	private DialCtrl m_Dial     = null;
	private DialCtrl m_TopDial  = null;

	public DialCtrl _dial {
		get {
			return m_Dial;
		}
	}

	public DialCtrl _topDial {
		get {
			return m_TopDial;
		}
	}

	public string _switchKey {
		get {
			return m_SwitchKey;
		}
	}

	public string _ladderCd {
		get { return m_LadderCd; }
	}

	public void initialize( DialCtrl iDial, DialCtrl iTopDial ) {
		Vector3 pos   = _top.transform.localPosition;
		// The absolute value keeps the top end above the bottom even when the spacing is stored as
		// a negative number.
		pos.y         = Mathf.Abs( StageInfo._dialsSpace );
		_top.transform.localPosition = pos;

		m_Dial        = iDial;
		int bottomIdx = _dial._index;
		int topIdx    = _dial._index + 1;

		m_TopDial     = iTopDial;

		// With _dial._index 3, _top is given index 3 and _bottom is given index 4, and each end
		// receives the other end as its partner.
		_top   .initialize( this, bottomIdx, _bottom );
		_bottom.initialize( this, topIdx,    _top    );

		gameObject.SetActive( string.IsNullOrEmpty( m_SwitchKey ) );
	}

	public void setLadderCd( string iLadderCd ) {
		m_LadderCd = iLadderCd;
	}

	public void setSwitchKey( string iSwitchKey ) {
		m_SwitchKey = iSwitchKey;
	}

	/// <summary>
	/// Matches only these exact lowercase strings; any other value, including uppercase hex, gets
	/// the blue material.
	/// </summary>
	public void setColorCode( string iColorCode ) {
		switch( iColorCode ) {
		case "#ff0000":
			m_Renderer.material = m_LadderMat_Red;
			break;

		case "#00ff00":
			m_Renderer.material = m_LadderMat_Green;
			break;

		case "#ffff00":
			m_Renderer.material = m_LadderMat_Yellow;
			break;

		case "#ff00ff":
			m_Renderer.material = m_LadderMat_Purple;
			break;

		default:
			m_Renderer.material = m_LadderMat_Blue;
			break;
		}
	}

	public void setEnable( bool iIsEnable ) {
		gameObject.SetActive( iIsEnable );
	}
}
