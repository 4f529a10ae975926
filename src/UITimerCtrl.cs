/*
 * Shows the remaining seconds and switches the timer's look by playing one of three clips on the
 * Animation component, remembering the last state set for _state.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// タイマーUIコントローラー.
/// </summary>
public class UITimerCtrl : MonoBehaviour
{
	// フィールド:------------------------------------------------.

	private LimitState	m_CurrentState;						// 現在の制限状態.

	[SerializeField]
	private Text		m_Text			= null;		// テキスト.

	// 関数:------------------------------------------------------.

	/// <summary>
	/// 現在の制限状態.
	/// </summary>
	public LimitState _state
	{
		get{ return this.m_CurrentState; }
	}

	/// <summary>
	/// 残り秒数をセット.
	/// </summary>
	/// <param name="iSeconds">残り秒数.</param>
	public void setTime( int iSeconds )
	{
		// Negative counts show as 0, e.g. -3 is shown as "0".
		m_Text.text = string.Format( "{0:0}", Mathf.Max(0, iSeconds) );
	}

	/// <summary>
	/// 制限状態に応じた表示にする.
	/// </summary>
	/// <param name="iState">制限状態.</param>
	public void setLimitState( LimitState iState )
	{
		switch( iState ){
		case LimitState.Few:	GetComponent<Animation>().Play( "FewTime" );		break;
		case LimitState.Over:	GetComponent<Animation>().Play( "OverTime" );		break;
		// Any state other than Few or Over, including values not listed here, plays DefaultTime.
		default:				GetComponent<Animation>().Play( "DefaultTime" );	break;
		}

		this.m_CurrentState = iState;
	}
}
