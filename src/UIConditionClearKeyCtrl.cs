/*
 * Builds one count badge per clear key by cloning a template under a parent. Each badge loads its
 * image from the clear-keys resource folder named by its key. The badges are then kept by key so
 * later updates can change their counts.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UIConditionClearKeyCtrl : MonoBehaviour {
	[SerializeField]
	private GameObject m_ResClearKey      = null;
	[SerializeField]
	private RectTransform m_Parent        = null;

	private Dictionary< string, UIClearKeyCtrl > m_ClearKeys = null;

	public UIConditionClearKeyCtrl() {}

	public void setClearKeys( Dictionary< string, int > iClearKeys ) {
		m_ClearKeys = new Dictionary<string, UIClearKeyCtrl>();
		foreach( KeyValuePair< string, int > pair in iClearKeys ) {
			// The template itself is hidden only after every clone has been made, so each clone
			// can be activated explicitly.
			GameObject clone = Instantiate<GameObject>( m_ResClearKey );
			clone.AddComponent<LoadImageAsyncCtrl>().startLoad( Path.Combine( ResourcePath.stage._clearKeysRoot, pair.Key ), true );
			clone.transform.SetParent( m_Parent, false );
			clone.SetActive( true );
			UIClearKeyCtrl clearKey = clone.GetComponent<UIClearKeyCtrl>();
			clearKey.setCount( pair.Value );
			m_ClearKeys.Add( pair.Key, clearKey );
		}
		m_ResClearKey.SetActive( false );
	}

	public void updateClearKeys( Dictionary< string, int > iClearKeys ) {
		foreach( KeyValuePair< string, int > pair in iClearKeys ) {
			// Every key passed here must also have been in setClearKeys; otherwise the dictionary
			// lookup throws KeyNotFoundException.
			m_ClearKeys[ pair.Key ].setCount( pair.Value );
		}
	}
}
