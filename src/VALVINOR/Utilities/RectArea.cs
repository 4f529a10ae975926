/*
 * Tests whether a point lies inside a rectangle stored as an offset from the object's position,
 * ignoring z. The edge getters add transform.position to Area and order each pair of edges, so a
 * rectangle with negative width or height still works. isInArea compares against those edges, and
 * the editor gizmo draws the same outline.
 */
using System.Diagnostics;
using UnityEngine;

namespace VALVINOR.Utilities {
	/**
	 * 矩形による判定.
	 */
	public class RectArea : MonoBehaviour {

		/// <summary>
		/// Local to the transform: Area (0, 0, 2, 1) on an object at (5, 3) covers x from 5 to 7
		/// and y from 3 to 4.
		/// </summary>
		public Rect		Area;

		private Transform	mTransform		= null;

		// 現在の矩形エリアを返す.
		public Rect getRectArea() {
			return Area;
		}

		// 上辺の値.
		public float getArea_yMin(){
			return ((Area.yMin < Area.yMax) ? Area.yMin : Area.yMax ) + getPosition().y;
		}
		
		// 下辺の値.
		public float getArea_yMax() {
			return ((Area.yMax > Area.yMin) ? Area.yMax : Area.yMin ) + getPosition().y;
		}
		
		// 左辺の値.
		public float getArea_xMin() {
			// For x 2 and width -4, xMax is -2, so this returns -2 plus the position's x, and
			// getArea_xMax returns 2 plus it.
			return ((Area.xMin < Area.xMax) ? Area.xMin : Area.xMax ) + getPosition().x;
		}
		
		// 右辺の値.
		public float getArea_xMax() {
			return ((Area.xMax > Area.xMin) ? Area.xMax : Area.xMin ) + getPosition().x;
		}
		
		/// <summary>
		/// Returned as stored, so it can be negative.
		/// </summary>
		public float getArea_Width() {
			return Area.width;
		}
		
		public float getArea_Height() {
			return Area.height;
		}
		
		/**
		 * ポジションを返す.
		 */
		public Vector3 getPosition(){
			return getTransform().position;
		}

		/**
		 * 現在の位置が、範囲内にあるかチェック.
		 */
		public bool isInArea( Vector3 iPosition, bool iScreenToWorldPoint=false ) {
			//　ポジションをワールド座標に変換.
			if ( iScreenToWorldPoint ) {
				iPosition = Camera.main.ScreenToWorldPoint( iPosition );
			}

			// A point exactly on an edge counts as inside.
			if( iPosition.x < getArea_xMin() ){
				return false;
			}
			if( iPosition.x > getArea_xMax() ){
				return false;
			}
			if( iPosition.y > getArea_yMax()){
				return false;
			}
			if( iPosition.y < getArea_yMin()){
				return false;
			}

			return true;
		}

		private Transform getTransform() {
			if( !mTransform ){
				if( transform == null ){
					UnityEngine.Debug.Log( "Error?", this );
				}
				mTransform = transform;
			}
			return mTransform;
		}


		[Conditional("UNITY_EDITOR")]
		public void OnDrawGizmosSelected(){
			Vector3 aPosision = transform.position;
			float aZ = transform.position.z;

			Gizmos.color = Color.blue;
			
			// top.
			Gizmos.DrawLine(
				new Vector3(aPosision.x + Area.x, 		aPosision.y + Area.y, 		aZ ),
				new Vector3(aPosision.x + Area.x, 		aPosision.y + Area.yMax,	aZ )
			);
			
			Gizmos.DrawLine(
				new Vector3(aPosision.x + Area.x, 		aPosision.y + Area.yMax,	aZ ),
				new Vector3(aPosision.x + Area.xMax,	aPosision.y + Area.yMax,	aZ )
			);
			
			Gizmos.DrawLine(
				new Vector3(aPosision.x + Area.xMax, 	aPosision.y + Area.yMax,	aZ ),
				new Vector3(aPosision.x + Area.xMax,	aPosision.y + Area.y,		aZ )
			);
			
			Gizmos.DrawLine(
				new Vector3(aPosision.x + Area.xMax,	aPosision.y + Area.y,		aZ ),
				new Vector3(aPosision.x + Area.x,		aPosision.y + Area.y,		aZ )
			);
		}
	}
}
