/*
 * A string-keyed dictionary of request parameters, with helpers that overwrite or keep the first
 * value and a key:value join.
 */
using System.Collections.Generic;

namespace VALVINOR.Web {
	public class WebConnectParams : Dictionary<string, object> {
		public void fouceAdd( string iKey, object iObject ) {
			if ( ContainsKey( iKey ) ) {
				Remove( iKey );
			}
			
			Add ( iKey, iObject );
		}
		
		public void tryAdd( string iKey, object iObject ) {
			if ( ContainsKey( iKey ) ) {
				return;
			}
			
			Add( iKey, iObject );
		}
		
		public string joinString( string iSeparator = "," ) {
			string aResult = string.Empty;
			
			foreach ( var aKey in Keys ) {
				aResult += aKey;
				aResult += ":";
				// Every pair is followed by the separator, including the last: {a: 1, b: 2} gives
				// "a:1,b:2,".
				aResult += this[ aKey ];
				aResult += iSeparator;
			}
			
			return aResult;
		}
	}
}
