/*
 * A singleton base that loads its assigned XML asset into its own public List array through
 * XMLUtility.Import; Export always reports false.
 */
using VALVINOR;
using UnityEngine;

namespace VALVINOR.XML {
	public abstract class XMLSingleton < T > : SingletonMonoBehaviour<T>,IXMLImport where T : XMLSingleton<T> {
		public TextAsset XML;
		
		protected XMLSingleton() {
		}
		
		public bool Import() {
			XMLUtility.Import( this, XML.text );
			return true;
		}
		
		public bool Export() {
			return false;
		}
		
		public TextAsset GetXml() {
			return XML;
		}
	}
}
