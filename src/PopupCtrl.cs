/*
 * Parents popup objects under this transform and destroys them on request. Awake derives a scale
 * from the screen aspect ratio measured against 0.75; for example, 1080×1920 gives 0.5625 / 0.75 ×
 * 0.85 = 0.6375.
 */
using System.Collections.Generic;
using UnityEngine;


// PoppopButtonObject内で使用中
// Var9000_User_Avatar
public class PopupCtrl : MonoBehaviour
{
	private SharedUICtrl m_sharedUICtrl { get { return VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI; } }
	[SerializeField] private GameObject m_popupBGObject;

	// POPUP管理
	[Header("Scene")]
	float screenX;
	float screenY;
	float scale;

	[Header("ScenePopup")]
	[SerializeField] private List<Transform> m_Popup = new List<Transform>();
	
	[Header("Popup")]
	[SerializeField] private List<Transform> m_PopupChild = new List<Transform>();

	void Awake()
	{
		screenX = Screen.width;
		screenY = Screen.height;
		float defaultScreen = 0.75f;
		float currentScreen = screenX / screenY;
		scale = currentScreen / defaultScreen * 0.85f;
	}
	public void setParent(Transform iTransform)
	{
		iTransform.SetParent(transform, false);
	}

	// ポップアップの全削除
	private void setPopupList()
	{
		int iChild = 0;
		foreach (Transform child in transform) {
			// Only children that have no children of their own are collected.
			if (child.childCount == 0) {
				m_PopupChild.Add (child);
			}
			iChild++;
		}
	}

	private void deletePopupList() {
		setPopupList ();
		if (m_PopupChild.Count != 0) {
			for (int i = 0; i < m_PopupChild.Count; i++) {
				Destroy (m_PopupChild [i].gameObject);
			}
			m_PopupChild.Clear ();
		}
	}

	private void setList()
	{
		int iChild = 0;
		foreach (Transform child in transform) {
			m_Popup.Add (child);
			iChild++;
		}
	}

	public void deleteList() {
		setList ();
		// Collects every direct child, then destroys everything in the list, including transforms
		// already in the serialized list. The list is cleared afterwards so entries do not build
		// up across calls, and Destroy takes effect at the end of the frame.
		if (m_Popup.Count != 0) {
			for (int i = 0; i < m_Popup.Count; i++) {
				Destroy (m_Popup [i].gameObject);
			}
			m_Popup.Clear ();
		}
	}
}
