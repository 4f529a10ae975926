/*
 * Pulls nearby items toward the player while a magnet boost lasts. magnetAsync is a coroutine that
 * a MonoBehaviour must start, since this class is not one. For iSeconds of scaled game time it
 * rescans about every 0.1 seconds and looks only at the dial the player stands on. Each active
 * item within iRange degrees of the player, measured around that dial's centre, gets a
 * BoostMagnetItemCtrl that moves it, and that component also marks the item as taken.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// マグネットブーストコントローラー.
/// </summary>
public class BoostMagnetCtrl
{
	/// <summary>
	/// マグネット処理.
	/// </summary>
	/// <param name="iPlayer">プレイヤーコントローラー.</param>
	/// <param name="iDials">ダイアルの配列.</param>
	/// <param name="iSeconds">磁力の持続時間.</param>
	/// <param name="iRange">引き寄せる範囲.</param>
	public IEnumerator magnetAsync( PlayerCtrl iPlayer, DialCtrl[] iDials, float iSeconds, float iRange )
	{
		// 開始時間.
		float startTime = Time.time;

		// 磁力が発生する間処理をする.
		for( float time = Time.time; time < startTime+iSeconds; time = Time.time ){

			// ダイアル.
			foreach (DialCtrl dial in iDials){

				// プレイヤーがいるダイアルだけ引き寄せる.
				if( iPlayer ._currentDial != dial ){
					// Other dials are skipped, so items on them are never pulled, whatever their
					// angle.
					continue;
				}

				// ドロップアイテムがあれば引き寄せる.
				if (dial._dropItems != null){

					// Each list is checked for null on its own, so a dial lacking one kind of item
					// still has the other kinds pulled.
					this.vacumeDropItems( iPlayer, dial, iRange );
				}

				// ポイントがあれば引き寄せる.
				if (dial._scoreItems != null){

					this.vacumeScoreItems( iPlayer, dial, iRange );
				}

				// クリアキーがあれば引き寄せる.
				if (dial._clearKeys != null){

					this.vacumeClearKeys( iPlayer, dial, iRange );
				}
			}

			// Time.time and WaitForSeconds both follow Time.timeScale, so pausing the game pauses
			// the effect too; with iSeconds 3 the scan runs about 30 times.
			yield return new WaitForSeconds(0.1f);	// 0.1秒待機.
		}
	}

	/// <summary>
	/// ドロップアイテムを引き寄せる.
	/// </summary>
	/// <param name="iPlayer">プレイヤー.</param>
	/// <param name="iDial">ダイアル.</param>
	/// <param name="iRange">引き寄せる範囲.</param>
	private void vacumeDropItems( PlayerCtrl iPlayer, DialCtrl iDial, float iRange )
	{
		// Angles from calcAngle lie in -180..180, and Mathf.DeltaAngle takes the shorter way
		// round: with the player at 170 and an item at -170 they differ by 20, not 340, so with
		// iRange 30 the item is pulled.
		foreach( DropItemCtrl dropItem in iDial._dropItems ){

			if( !dropItem.isActiveAndEnabled ){
				continue;
			}

			// 引き寄せるアイテムとの角度差.
			float betweenAngle = Mathf.Abs( Mathf.DeltaAngle( this.calcAngle( iDial.transform, iPlayer.transform ), this.calcAngle( iDial.transform, dropItem.transform ) ) );

			// まだ引き寄せていない && 引き寄せ範囲内.
			if( dropItem .GetComponent<BoostMagnetItemCtrl>() == null &&
				 betweenAngle < iRange )
			{
				// The component check above keeps later scans from attaching a second puller to an
				// item that is already moving.
				dropItem.gameObject.AddComponent<BoostMagnetItemCtrl>().startRotate( iDial.transform, iPlayer.transform, dropItem.transform );
			}
		}
	}

	/// <summary>
	/// ポイントを引き寄せる.
	/// </summary>
	/// <param name="iPlayer">プレイヤー.</param>
	/// <param name="iDial">ダイアル.</param>
	/// <param name="iRange">引き寄せる範囲.</param>
	private void vacumeScoreItems( PlayerCtrl iPlayer, DialCtrl iDial, float iRange )
	{
		foreach( ScoreItemCtrl scoreItem in iDial._scoreItems ){

			if( !scoreItem.isActiveAndEnabled ){
				continue;
			}

			// 引き寄せるアイテムとの角度差.
			float betweenAngle = Mathf.Abs( Mathf.DeltaAngle( this.calcAngle( iDial.transform, iPlayer.transform ), this.calcAngle( iDial.transform, scoreItem.transform ) ) );

			// まだ引き寄せていない && 引き寄せ範囲内.
			if( scoreItem .GetComponent<BoostMagnetItemCtrl>() == null &&
				 betweenAngle < iRange )
			{
				scoreItem.gameObject.AddComponent<BoostMagnetItemCtrl>().startRotate( iDial.transform, iPlayer.transform, scoreItem.transform );
			}
		}
	}

	/// <summary>
	/// クリアキーを引き寄せる.
	/// </summary>
	/// <param name="iPlayer">プレイヤー.</param>
	/// <param name="iDial">ダイアル.</param>
	/// <param name="iRange">引き寄せる範囲.</param>
	private void vacumeClearKeys( PlayerCtrl iPlayer, DialCtrl iDial, float iRange )
	{
		foreach( ScoreItemCtrl clearKey in iDial._clearKeys ){

			if( !clearKey.isActiveAndEnabled ){
				continue;
			}

			// 引き寄せるアイテムとの角度差.
			float betweenAngle = Mathf.Abs( Mathf.DeltaAngle( this.calcAngle( iDial.transform, iPlayer.transform ), this.calcAngle( iDial.transform, clearKey.transform ) ) );

			// まだ引き寄せていない && 引き寄せ範囲内.
			if( clearKey .GetComponent<BoostMagnetItemCtrl>() == null &&
				 betweenAngle < iRange )
			{
				clearKey.gameObject.AddComponent<BoostMagnetItemCtrl>().startRotate( iDial.transform, iPlayer.transform, clearKey.transform );
			}
		}
	}

	/// <summary>
	/// 角度計算.
	/// </summary>
	/// <param name="iCenter">中心オブジェクト.</param>
	/// <param name="iTarget">対象オブジェクト.</param>
	/// <returns>度数.</returns>
	private float calcAngle( Transform iCenter, Transform iTarget )
	{
		// Gives the target's angle around the centre on the ground plane, in degrees: a target on
		// +X gives 0 and one on +Z gives 90; height (Y) is ignored.
		return( Mathf.Atan2( (iTarget.position-iCenter.position).z, (iTarget.position-iCenter.position).x ) * Mathf.Rad2Deg );
	}
}
