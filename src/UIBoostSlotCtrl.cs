/*
 * Drives a single boost slot. setEntity stores the boost and its amount and starts loading the
 * icon asynchronously, and setOnClickedEvent routes button clicks to a caller action that receives
 * this slot. setInteractive and setEnable change the button and visual state: an empty slot (null
 * entity) is dimmed with a filter overlay, and a filled slot is dimmed by tinting its icon gray.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.Events;

public class UIBoostSlotCtrl : MonoBehaviour {
	private TUserItemBoostVEntity m_Entity;
	public TUserItemBoostVEntity _entity { get { return m_Entity; } }
	private int m_Amount;
	public int _amount { get { return m_Amount; } }
	[SerializeField]
	private Image m_BoostImage = null;
	[SerializeField]
	private RectTransform m_AmontBack = null;
	[SerializeField]
	private Text m_AmountText = null;
	[SerializeField]
	private Button m_Button = null;
	[SerializeField]
	private Image m_NotInteractiveFilter = null;

	public void setEntity(TUserItemBoostVEntity iEntity, int iAmount) {
		m_Entity = iEntity;
		if (m_Entity != null) {
			// Each call with a non-null entity adds a new LoadImageAsyncCtrl. The icon path is the
			// boost root joined with item_cd, and the loaded image is fitted into 150 by 150 (200
			// * 0.75).
			m_BoostImage.gameObject.AddComponent<LoadImageAsyncCtrl> ().startLoad (Path.Combine (ResourcePath.commonTexture._boostsRoot, iEntity.item_cd), true, (image) => {
				ImageSizeFitter.Fit (image, 200 * 0.75f, 200 * 0.75f);
			});
		}
		setAmount (iAmount);
	}
	public void setAmount(int iAmount) {
		m_Amount = iAmount;
		m_AmountText.text = string.Format ("{0:0}", m_Amount);
	}
	public void setOnClickedEvent(UnityEngine.Events.UnityAction<UIBoostSlotCtrl> iAction) {
		// Removing existing listeners first means repeated calls replace the handler rather than
		// stacking it.
		m_Button.onClick.RemoveAllListeners ();
		m_Button.onClick.AddListener (() => {
			iAction (this);
		});
	}
	public void setInteractive(bool iIsInteractive) {
		m_Button.interactable = iIsInteractive;
		// Empty slots show the filter while non-interactive; filled slots hide the filter and gray
		// the icon instead.
		if (m_Entity == null) {
			m_NotInteractiveFilter.enabled = !iIsInteractive;
		} else {
			m_NotInteractiveFilter.enabled = false;
			m_BoostImage.color = iIsInteractive ? Color.white : Color.gray;
		}
	}
	public void setEnable(bool iIsEnable) {
		m_AmontBack.gameObject.SetActive (iIsEnable);
		// The icon is shown only when the slot is enabled.
		m_BoostImage.enabled = iIsEnable;
		// Disabling a slot therefore also makes its button non-interactive and applies the
		// matching dimming.
		setInteractive (iIsEnable);
	}

}
