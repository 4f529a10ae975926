/*
 * Lets this object press gimmick triggers. When its trigger collider enters or leaves a collider
 * whose CollisionableObject is a GimmickTriggerCtrl, it registers or unregisters its own
 * CollisionableObject with that trigger. Awake caches the component before any trigger callback
 * uses it.
 */
using UnityEngine;

[RequireComponent( typeof( CollisionableObject ), typeof( Collider ) )]
public class SwitchPressorCtrl : MonoBehaviour {
	private CollisionableObject m_Collisionable = null;

	private void Awake() {
		m_Collisionable = GetComponent<CollisionableObject>();
	}

	private void onTreadOnLadderSwitch( GimmickTriggerCtrl iSwitch ) {
		iSwitch.addPressingObject( m_Collisionable );
	}

	private void onLeaveLadderSwitch( GimmickTriggerCtrl iSwitch ) {
		iSwitch.removePressingObject( m_Collisionable );
	}

	private void OnTriggerEnter( Collider iCollider ) {
		CollisionableObject collision = iCollider.GetComponent<CollisionableObject>();
		// Colliders without a CollisionableObject, or with one of another type, are ignored; the
		// exit check matches the enter check, so every registration can be undone.
		if( collision != null && collision is GimmickTriggerCtrl ) {
			onTreadOnLadderSwitch( (GimmickTriggerCtrl)collision );
		}
	}

	private void OnTriggerExit( Collider iCollider ) {
		CollisionableObject collision = iCollider.GetComponent<CollisionableObject>();
		if( collision != null && collision is GimmickTriggerCtrl ) {
			onLeaveLadderSwitch( (GimmickTriggerCtrl)collision );
		}
	}
}
