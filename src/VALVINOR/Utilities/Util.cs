/*
 * Static helpers for layer masks, Unix-time conversion, object creation and destruction, and
 * delayed actions. The destroy helpers take ref parameters so they can clear the caller's
 * variable, and the delay helpers run only when passed to StartCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VALVINOR.Utilities {
	
	public class Util {
		public static LayerMask getLayerMask(params object[] iLayers) {
			LayerMask aMask = (LayerMask)0;
			
			// Each argument is unboxed as int, so anything other than a boxed int throws
			// InvalidCastException. Layers 0 and 8 give 1 | 256 = 257.
			foreach (int i in iLayers) {
				aMask |= 1 << i;
			}
			
			return aMask;
		}

		static DateTime UNIX_EPOCH = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
	 
	    public static long ToUnixTime(DateTime dt) {
	        // DateTime.MinValue maps to 0 instead of a negative count; ToUniversalTime treats a
	        // DateTime of Unspecified kind as local, and the cast drops fractions of a second.
	        return dt == DateTime.MinValue ? 0 : (long)dt.ToUniversalTime().Subtract(UNIX_EPOCH).TotalSeconds;
	    }
	     
	    public static int ToUnixTime32(DateTime dt) {
	        return dt == DateTime.MinValue ? 0 : (int)dt.ToUniversalTime().Subtract(UNIX_EPOCH).TotalSeconds;
	    }
	 
	    public static DateTime FromUnixTime(long unixTime) {
	        return UNIX_EPOCH.AddSeconds(unixTime).ToLocalTime();
	    }
	 
	    public static DateTime FromUnixTime32(int unixTime) {
	        return UNIX_EPOCH.AddSeconds((double)unixTime).ToLocalTime();
	    }

		public static void DestroyChildren(Transform iParent) {
			// Object.Destroy takes effect only after the current update loop, so the children stay
			// attached and enumerable until then.
			foreach (Transform aTransform in iParent) {
				UnityEngine.Object.Destroy(aTransform.gameObject);
			}
		}
		

		/// <summary>
		/// 複製.
		/// </summary>
		/// <param name='iResource'>
		/// 複製元.
		/// </param>
		/// <typeparam name='T_TYPE'>
		/// The 1st type parameter.
		/// </typeparam>
		public static T_TYPE Instantiate<T_TYPE>( T_TYPE iResource ) where T_TYPE : Component{
			return Instantiate( iResource, Vector3.zero );
		}

		public static T_TYPE Instantiate<T_TYPE>( T_TYPE iResource, Vector3 iPosition ) where T_TYPE : Component{
			if ( iResource == null ){
				Debug.LogWarning("is null ...");
				return null;
			}
			return UnityEngine.Object.Instantiate( iResource, iPosition, Quaternion.identity ) as T_TYPE;
		}
		
		public static T_COMPONENT CreateComponent<T_COMPONENT>( string iName, Transform iParent ) where T_COMPONENT : Component {
			return CreateGameObject( iName, iParent ).AddComponent<T_COMPONENT>();
		}

		public static GameObject CreateGameObject( string iName, Transform iParent ) {
			GameObject aGameObject = new GameObject( iName );
			Transform aTransform = aGameObject.transform;
			
			// The local values are set after parenting, so the new object sits at the parent's
			// origin with unit scale, whatever the parent's transform.
			aTransform.parent = iParent;
			aTransform.localPosition = Vector3.zero;
			aTransform.localScale = Vector3.one;
			aTransform.localRotation = Quaternion.identity;
			
			return aGameObject;
		}
		
		public static void Destroy( ref GameObject ioObject ) {
			if ( ioObject != null ){
				UnityEngine.Object.Destroy( ioObject );
				ioObject = null;
			}
		}
		
		public static void Destroy<T_COMPONENT> ( ref T_COMPONENT ioComponent ) where T_COMPONENT : Component {
			if ( ioComponent != null ){
				UnityEngine.Object.Destroy( ioComponent );
				ioComponent = null;
			}
		}
		
		/**
		 * ゲームオブジェクトを削除.
		 */
		public static void DestroyGameObject<T_COMPONENT>( ref T_COMPONENT ioComponent ) where T_COMPONENT : Component {
			if ( ioComponent != null ){
				// Destroys the whole GameObject that holds the component, not only the component.
				UnityEngine.Object.Destroy( ioComponent.gameObject );
				ioComponent = null;
			}
		}
		
		/**
		 * 一定秒後にメソッドを実行.
		 */
		public static IEnumerator DelayMethodWhereSeconds( float iWaitSeconds, Action iAction ) {
			yield return new WaitForSeconds( iWaitSeconds );
			iAction.Invoke();
		}
		
		/**
		 * 指定フレーム後にメソッドを実行.
		 */
		public static IEnumerator DelayMethodWhereFrameCount( int iDelayFrameCount, Action iAction ) {
			// A count of 0 invokes the action as soon as the coroutine starts; a count of 2 waits
			// two frames first.
			for( int i=0; i < iDelayFrameCount; ++i ){
				yield return null;
			}
			
			iAction.Invoke();
		}
	}
}
