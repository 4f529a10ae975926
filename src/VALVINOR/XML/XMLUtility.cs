/*
 * Fills an object's public array field named List from XML. Every element named Element, at any
 * depth, becomes one new instance of the array's element type, and each of its child elements sets
 * the public field with the same name.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml;

namespace VALVINOR.XML {
	public static class XMLUtility {
		public static void Import( object iObject, string iXML ) {
			XmlDocument aXml = new XmlDocument();
			// With no resolver, external entities and DTDs are not fetched while loading.
			aXml.XmlResolver = null;
			aXml.LoadXml( iXML );

			XmlNodeList aNodeList = aXml.GetElementsByTagName( "Element" );

			FieldInfo aFieldInfo = iObject.GetType().GetField( "List" );

			Type aObjectType = aFieldInfo.FieldType.GetElementType();

			var aArray = Array.CreateInstance( aObjectType, aNodeList.Count );

			aFieldInfo.SetValue( iObject, aArray );

			for ( int i = 0; i < aNodeList.Count; ++i ) {
				var aObject = Activator.CreateInstance( aObjectType );
				foreach ( XmlNode aNode in aNodeList[i] ) {
					// A child with no matching public field makes GetField return null, and this
					// line throws.
					Type aType = aObjectType.GetField( aNode.Name ).FieldType;
					object aMemberObject = createObject( aType, aNode );
					FieldInfo aInfo = aObject.GetType().GetField( aNode.Name );
					aInfo.SetValue( aObject, aMemberObject );
				}
				
				aArray.SetValue( aObject, i );
			}
			
			aXml = null;
		}
		
		private static object createObject( Type iType, XmlNode iNode ) {
			object aMemberObject = null;
			// Primitives are converted from their text, and empty text leaves them null; strings
			// lose trailing whitespace; fields of any other type stay null.
			if ( iType.IsPrimitive ) {
				if ( iNode.InnerText != string.Empty ) {
					aMemberObject = TypeDescriptor.GetConverter( iType ).ConvertFrom( iNode.InnerText );
				}
			} else if ( iType == typeof(System.String) ) {
				aMemberObject = iNode.InnerText.TrimEnd();
			}
			
			return aMemberObject;
		}
	}
}
