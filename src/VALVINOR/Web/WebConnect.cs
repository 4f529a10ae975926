/*
 * Holds the outcome of one web request: a timeout flag, an error string or the response text, of
 * which asyncConnection sets at most one. isDone turns true once any of them is set, reset clears
 * them for reuse, and subclasses override onDone to process the text.
 */
using System.Collections;
using UnityEngine;

namespace VALVINOR.Web {
	public class WebConnect {

		private bool	mIsTimeOut;
		private string	mError;
		private string	mResultText;

		public bool isTimeOut() {
			return mIsTimeOut;
		}
		
		public string getError() {
			return mError;
		}
		
		public string getResultText() {
			return mResultText;
		}
		
		protected virtual void onDone( bool iIsCrypt ) {
		}
		
		/// <summary>
		/// リクエストの完了確認.
		/// true: 終了.
		/// </summary>
		public virtual bool isDone() {
			if ( mIsTimeOut || mError != null || mResultText != null ) {
				return true;
			}

			return false;
		}
		
		public virtual void reset() {
			mIsTimeOut = false;
			mError = null;
			mResultText = null;
		}
		
		private IEnumerator asyncConnection( MonoBehaviour iMonoBehavior, string iUrl, WWWForm iWwwForm, float iTime=30f, SendParamType iSendParamType=SendParamType.POST, bool iIsCrypt = true) {
			WwwConnection aWwwConnection = new WwwConnection();
			
			yield return aWwwConnection.request( iSendParamType, iUrl, iWwwForm, iMonoBehavior, iTime );
			
			if ( aWwwConnection.isTimeOut() ) {
				mIsTimeOut = true;
				yield break;
			}
			
			WWW aResult = aWwwConnection.getResult();
			
			// Only a non-empty error counts; on timeout or error the coroutine stops without
			// calling onDone.
			if ( !string.IsNullOrEmpty( aResult.error ) ) {
				mError = aResult.error;
				yield break;
			}
			
			// Set before onDone so that overrides can read it through getResultText.
			mResultText = aResult.text;
			
			onDone( iIsCrypt );
		}
		
		private WWWForm convertWebConnectParamToWWWFrom( WebConnectParams iWebConnectParams ) {
			WWWForm aWWWForm = new WWWForm();
			foreach ( var aKey in iWebConnectParams.Keys ) {
				// Each value goes through ToString, so a null value throws.
				aWWWForm.AddField( aKey, iWebConnectParams[aKey].ToString() );
			}
			
			return aWWWForm;
		}
	}
}
