/*
 * Gives each subclass T a single live instance found in the scene, destroys duplicates on Awake
 * and calls initialize only on the one that survives.
 */
using UnityEngine;

namespace VALVINOR {
	public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
		/// <summary>
		/// Because it is static in a generic class, there is one slot per T.
		/// </summary>
		protected static T sInstance = null;
	
		protected SingletonMonoBehaviour() {
	
		}
	
		public static T GetInstance() {
			if (SingletonMonoBehaviour<T>.sInstance == null) {
				SingletonMonoBehaviour<T>.sInstance = (T)FindObjectOfType(typeof(T));
			}
	
			return SingletonMonoBehaviour<T>.sInstance;
		}
		
		private void Awake(){
			if (SingletonMonoBehaviour<T>.sInstance == null) {
	            SingletonMonoBehaviour<T>.sInstance = SingletonMonoBehaviour<T>.GetInstance();
	
	            if (SingletonMonoBehaviour<T>.sInstance == null) {
	                Debug.LogError (gameObject.name);
	            }
	        }
	
	        // A later copy destroys its whole GameObject, not just this component.
	        if (SingletonMonoBehaviour<T>.sInstance != this) {
	            DestroyObject (gameObject);
	        } else {
				initialize();
			}
		}
		
		protected virtual void initialize() {
			
		}
	}

}
