/*
 * Forces the world scale to _lossyScale every frame, even in edit mode, by unparenting, setting
 * localScale, then reparenting with world position kept and sibling order restored.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LossyScaler : MonoBehaviour {
	public Vector3 _lossyScale = new Vector3(1.0f, 1.0f, 1.0f);

	private void Update() {
		Transform parent = transform.parent;
		int siblingIndex = transform.GetSiblingIndex();
		transform.SetParent(null);
		transform.localScale = _lossyScale;
		transform.SetParent(parent, true);
		transform.SetSiblingIndex(siblingIndex);
	}
}
