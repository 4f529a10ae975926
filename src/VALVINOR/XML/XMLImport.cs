/*
 * A component that holds an XML TextAsset; Import and Export report success without doing
 * anything.
 */
using VALVINOR;
using UnityEngine;

namespace VALVINOR.XML {
	public class XMLImport : MonoBehaviour, IXMLImport {
	
		public TextAsset	XML;
		
		public XMLImport() {
		}
		
		public bool Import() {
			return true;
		}
		
		public bool Export() {
			return true;
		}
		
		public TextAsset GetXml() {
			return XML;
		}
	}
}
