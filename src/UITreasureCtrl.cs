/*
 * Badge that stays hidden until showPop shows the bronze, silver or gold image for grade 1, 2 or
 * 3.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 宝箱UIコントローラー.
/// </summary>
public class UITreasureCtrl : MonoBehaviour
{
	// フィールド:------------------------------------------------.

	[SerializeField]
	private Image	m_Bronze	= null;		// 銅.
	[SerializeField]
	private Image	m_Silver	= null;		// 銀.
	[SerializeField]
	private Image	m_Gold		= null;		// 金.

	private bool	m_IsPoped	= false;	// ポップ済み.

	// 関数:------------------------------------------------------.

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		// showPop sets the flag before activating the object, so Awake, which first runs on that
		// activation, does not hide it again.
		if( !m_IsPoped ){
			gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// ポップ.
	/// </summary>
	public void showPop( int iGrade )
	{
		m_IsPoped = true;

		// With an out-of-range grade such as 0, all three images end up disabled before the error
		// return.
		this.m_Bronze.enabled	= iGrade==1;
		this.m_Silver.enabled	= iGrade==2;
		this.m_Gold.enabled		= iGrade==3;

		// 不正な値の場合は弾く.
		if( iGrade<1 || 3<iGrade ){
			Debug.LogError( "Invalid param:" + iGrade );
			return;
		}

		gameObject.SetActive( true );
	}
}
