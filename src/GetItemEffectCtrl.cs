/*
 * Shows a pickup effect. createInstance loads the effect prefab from Resources, clones the given
 * object under the effect's root, and places the effect at the source object's world position with
 * the given rotation. playEffect then activates the effect, plays the ItemGet animation state and
 * hides it again after one second.
 */
using UnityEngine;
using System.Collections;

public class GetItemEffectCtrl : MonoBehaviour {
	[SerializeField]
	private Animator m_Effect = null;
	[SerializeField]
	private Transform m_InstanceRoot = null;

	public GetItemEffectCtrl() {}

	public static GetItemEffectCtrl createInstance( GameObject iObject, Transform iParent, Vector3 iEuler ) {
		GameObject coin = Instantiate( Resources.Load<GameObject>( ResourcePath.stage._getItemEffect ) ) as GameObject;
		GetItemEffectCtrl instance = coin.GetComponent<GetItemEffectCtrl>();

		instance.initialize( iObject, iParent, iEuler );
		return instance;
	}

	private void initialize( GameObject iObject, Transform iParent, Vector3 iEuler ) {
		GameObject coin = Instantiate( iObject ) as GameObject;
		transform.SetParent( iParent );
		// Only the source's position is copied, not its rotation; the rotation comes from iEuler.
		transform.position = iObject.transform.position;
		transform.eulerAngles = iEuler;

		// The clone is parented without keeping world position, and its local position and
		// rotation are then zeroed so it sits exactly on m_InstanceRoot.
		coin.transform.SetParent( m_InstanceRoot, false );
		coin.transform.localPosition = Vector3.zero;
		coin.transform.localEulerAngles = Vector3.zero;
	}

	public void playEffect() {
		StartCoroutine( effectAsync() );
	}

	private IEnumerator effectAsync() {
		gameObject.SetActive( true );
		m_Effect.Play( "ItemGet" );
		yield return new WaitForSeconds( 1f );
		gameObject.SetActive( false );
	}
}
