/*
 * Extends WebConnect by parsing the response text as JSON that holds a returnCode number and a
 * result object. When the response is encrypted, it decrypts result.data with result.iv and parses
 * that text as the new result.
 */
using System.Collections;
using VALVINOR.Security;
using BR.MiniJSON;

namespace VALVINOR.Web {
	public class WebConnectEx : WebConnect {

		private int			m_ReturnCode;
		private IDictionary	m_Result;
		
		public int getReturnCode() {
			return m_ReturnCode;
		}
		
		public IDictionary getResult() {
			return m_Result;
		}
		
		/// <summary>
		/// リクエストの完了確認.
		/// true: 終了.
		/// </summary>
		public override bool isDone() {
			// Any non-zero return code or any parsed result counts as done, before the base class
			// checks.
			if ( m_ReturnCode != 0 || m_Result != null ) {
				return true;
			}

			return base.isDone();
		}
		
		public override void reset() {
			base.reset();
			if ( m_Result != null ) {
				// Clear empties the dictionary itself, so a reference taken earlier from getResult
				// is emptied too.
				m_Result.Clear();
				m_Result = null;
			}
			m_ReturnCode = 0;
		}
		
		protected override void onDone( bool iIsCrypt ) {
			parseResultText( getResultText(), iIsCrypt );
		}
		
		private void parseResultText( string aWwwString, bool iIsCrypt ) {
			if (aWwwString == null) {
				return ;
			}
			
			var aDic = Json.Deserialize( aWwwString ) as System.Collections.Generic.IDictionary<string, object>;
			// If the JSON is not an object, aDic is null and these lookups throw.
			m_ReturnCode = System.Convert.ToInt32( aDic [ "returnCode" ] );
			m_Result = ( ( aDic [ "result" ] ) as System.Collections.IDictionary );
			
			if(iIsCrypt) {
				string iv = m_Result[ "iv" ].ToString();
				string data = m_Result[ "data" ].ToString();
				
				string resultDecode	= AESCryptWeb.DecryptRJ256( string.Empty, iv, data );
				var aDic2 = Json.Deserialize( resultDecode ) as System.Collections.Generic.IDictionary<string, object>;
				m_Result = aDic2 as System.Collections.IDictionary;
			}
		}
	}
}
