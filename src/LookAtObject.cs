/*
 * Turns this object toward _target every LateUpdate; a cleared axis flag keeps this object's own
 * coordinate on that axis, so _y = false gives a level, yaw-only turn.
 */
using UnityEngine;

// オブジェクトを注視するコンポーネント
public class LookAtObject : MonoBehaviour {
	public Transform _target;

	public bool _x = true;
	public bool _y = true;
	public bool _z = true;

	private void LateUpdate() {
		Vector3 lookat = _target.position;

		if (!_x) {
			lookat.x = transform.position.x;
		}

		if (!_y) {
			lookat.y = transform.position.y;
		}

		if (!_z) {
			lookat.z = transform.position.z;
		}

		transform.LookAt(lookat);
	}
}
