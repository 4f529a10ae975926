/*
 * Builds the pause popup shown during a stage. createInstance instantiates a generic
 * CommonDGPopupCtrl, parents it through the scene's shared PopupCtrl and embeds the pause-panel
 * prefab into the popup's message area. It then counts the stage items and passes the totals to
 * initialize. initialize sets the popup's title, size and two buttons, wires the caller's three
 * callbacks, and fills in the score, the three item counters and the treasure display. Every
 * serialized reference below must be assigned in the prefab, because initialize writes to each one
 * directly.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using VALVINOR.SoundManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class PausePanelCtrl : MonoBehaviour {
	[SerializeField]
	private Text m_Score = null;
	[SerializeField]
	private GameObject[] m_GunnyBags = null;
	[SerializeField]
	private Text[] m_GunnyBagsCount = null;
	[SerializeField]
	private RectTransform m_TreasuresParent = null;
	[SerializeField]
	private Image[] m_TreasureImages = null;
	[SerializeField]
	private Text m_TreasureCount = null;


	/// <summary>
	/// Returns the popup rather than the panel, and each callback receives that same popup. For
	/// example, an item list with two entries whose item_cd is GB001 and one whose item_cd is GB003
	/// produces counts 2, 0 and 1.
	/// </summary>
	public static CommonDGPopupCtrl createInstance(GameObject iResPopup, GameObject iResPausePanel, int iScore, List<StageItemBase> iStageItems, int iTreasureGrade, UnityEngine.Events.UnityAction<CommonDGPopupCtrl> iOnAcceptEvent, UnityEngine.Events.UnityAction<CommonDGPopupCtrl> iOnRejectEvent, UnityEngine.Events.UnityAction<CommonDGPopupCtrl> iOnClosedEvent) {
		PopupCtrl popupCtrl = SceneCtrl.GetInstance()._sharedUI._popupCtrl;
		Transform popupTrans = (Instantiate (iResPopup) as GameObject).transform;
		CommonDGPopupCtrl popup = popupTrans.GetComponent<CommonDGPopupCtrl> ();
		popupCtrl.setParent (popupTrans);

		popup.setPrefab (iResPausePanel);
		Transform pausePanelTrans = popup.getPrefab ().transform;
		PausePanelCtrl pausePanel = pausePanelTrans.GetComponent<PausePanelCtrl> ();
		// Passing false for worldPositionStays keeps the prefab's local layout under
		// popup.m_message instead of preserving its world position.
		pausePanelTrans.SetParent (popup.m_message, false);


		// A null item list is treated as empty, so all three counts become zero.
		if (iStageItems == null) {
			iStageItems = new List<StageItemBase> ();
		}
		int gb1 = 0;
		// Items with a null _entity are excluded before item_cd is read.
		var stageItemBases1 = iStageItems.Where (arg => arg._entity != null && arg._entity.item_cd.Equals("GB001"));
		if (stageItemBases1 != null)
		{
			gb1 = stageItemBases1.Count ();
		}

		int gb2 = 0;
		var stageItemBases2 = iStageItems.Where (arg => arg._entity != null && arg._entity.item_cd.Equals("GB002"));
		if (stageItemBases2 != null)
		{
			gb2 = stageItemBases2.Count ();
		}

		int gb3 = 0;
		var stageItemBases3 = iStageItems.Where (arg => arg._entity != null && arg._entity.item_cd.Equals("GB003"));
		if (stageItemBases3 != null)
		{
			gb3 = stageItemBases3.Count ();
		}



		pausePanel.initialize (popup, iScore, gb1, gb2, gb3, iTreasureGrade, iOnAcceptEvent, iOnRejectEvent, iOnClosedEvent);

		return popup;
	}

	private void initialize(

		CommonDGPopupCtrl iPopup,
		int iScore,
		int iGunntBag1Count,
		int iGunntBag2Count,
		int iGunntBag3Count,
		int iTreasureGrade,
		UnityEngine.Events.UnityAction<CommonDGPopupCtrl> iOnAcceptEvent,
		UnityEngine.Events.UnityAction<CommonDGPopupCtrl> iOnRejectEvent,
		UnityEngine.Events.UnityAction<CommonDGPopupCtrl> iOnClosedEvent) {

		iPopup._disableOnButtonClicked = false;
		iPopup.setMessage (string.Empty);
		iPopup.setTitle ("中断");
		iPopup._panelSize = new Vector2 (-120, 760);

		iPopup.setButtonType (CommonDGPopupCtrl.ButtonType.Double);
		iPopup.setAcceptButtonText ("続ける", false);
		iPopup.setRejectButtonText ("ギブアップ", false);
		// Each popup event is wrapped so the caller's callback receives the popup. The accept and
		// reject callbacks are invoked directly, while the closed callback is skipped when null.
		iPopup.setOnAcceptEvent(() => {
			iOnAcceptEvent(iPopup);
		});
		iPopup.setOnRejectEvent(() => {
			iOnRejectEvent(iPopup);
		});
		iPopup.setOnClosedEvent(() => {
			if(iOnClosedEvent != null)
				iOnClosedEvent(iPopup);
		});

		m_Score.text = iScore.ToString();

		// m_GunnyBagsCount needs at least three entries, filled in GB001, GB002, GB003 order.
		m_GunnyBagsCount [0].text = iGunntBag1Count.ToString ();
		m_GunnyBagsCount [1].text = iGunntBag2Count.ToString ();
		m_GunnyBagsCount [2].text = iGunntBag3Count.ToString ();

		// The treasure block is shown only for a positive grade. Zero or a negative grade hides it
		// and leaves the images untouched.
		m_TreasuresParent.gameObject.SetActive (iTreasureGrade > 0);
		if (iTreasureGrade > 0) {
			setTreasure (iTreasureGrade);
		}
	}
	/// <summary>
	/// Enables only the image whose one-based position equals the grade: grade 2 enables
	/// m_TreasureImages[1] and disables all the others, and a grade above the array length disables
	/// every image. The count label is always set to 1.
	/// </summary>
	private void setTreasure(int iGrade) {
		for (int i = 0; i < m_TreasureImages.Length; i++) {
			m_TreasureImages [i].enabled = iGrade.Equals (i + 1);
		}
		m_TreasureCount.text = "1";
	}
}
