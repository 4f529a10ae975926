/*
 *  @ Continueパネル
 */

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VALVINOR;

/// <summary>
/// Fills the content area of a shared two-button popup with the continue screen: the current score,
/// the continue cost, per-bag item counts and an optional treasure icon.
/// </summary>
public class ContinuePanelCtrl : MonoBehaviour {
	[SerializeField]
	private Text m_Score = null;
	[SerializeField]
	private Text m_Money = null;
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
	[SerializeField]
	private Text m_NoItemsText = null;


	public ContinuePanelCtrl() {}

	/// <summary>
	/// Instantiates the popup, hands it to the scene's shared popup UI, then has the popup create
	/// this panel prefab and re-parents it under the popup's message area without keeping world
	/// position, so the prefab's local layout is kept. A null item list is treated as empty, which
	/// makes every bag count zero.
	/// </summary>
	public static CommonDGPopupCtrl createInstance( GameObject iResPopup, GameObject iResPausePanel, int iScore, List<StageItemBase> iStageItems, int iTreasureGrade, bool iHasReward, UnityAction<CommonDGPopupCtrl> iOnAcceptEvent, UnityAction<CommonDGPopupCtrl> iOnRejectEvent, UnityAction<CommonDGPopupCtrl> iOnClosedEvent ) {
		// シーンにあるPopup共通UIを使用する
		PopupCtrl sharedPopup         = SceneCtrl.GetInstance()._sharedUI._popupCtrl;

		Transform tfPopup             = Instantiate( iResPopup ).transform;
		CommonDGPopupCtrl popup       = tfPopup.GetComponent<CommonDGPopupCtrl>();
		sharedPopup.setParent( tfPopup );

		popup.setPrefab( iResPausePanel );
		Transform instance                = popup.getPrefab().transform;
		ContinuePanelCtrl continuePanel   = instance.GetComponent<ContinuePanelCtrl>();
		instance.SetParent( popup.m_message, false );

		if( iStageItems == null ) {
			iStageItems = new List<StageItemBase>();
		}

		//	C110	袋１アイテム名
		IEnumerable<StageItemBase> items = iStageItems.Where( arg => { return arg._entity != null && arg._entity.item_cd.Equals( "GB001" ); } );
		int gunnyBag1Count = 0;
		if( items != null ) {
			gunnyBag1Count = items.Count();
		}

		//	C120	袋２アイテム名
		items = iStageItems.Where( arg => { return arg._entity != null && arg._entity.item_cd.Equals( "GB002" ); } );
		int gunnyBag2Count = 0;
		if( items != null ) {
			gunnyBag2Count = items.Count();
		}

		//	C130	袋３アイテム名
		items = iStageItems.Where( arg => { return arg._entity != null && arg._entity.item_cd.Equals( "GB003" ); } );
		int gunnyBag3Count = 0;
		if( items != null ) {
			gunnyBag3Count = items.Count();
		}
		// Runs only after the panel has been parented under the popup.
		continuePanel.initialize( popup, iScore, gunnyBag1Count, gunnyBag2Count, gunnyBag3Count, iTreasureGrade, iHasReward, iOnAcceptEvent, iOnRejectEvent, iOnClosedEvent );

		return popup;
	}

	private void initialize( CommonDGPopupCtrl iPopup, int iScore, int iGunntBag1Count, int iGunntBag2Count, int iGunntBag3Count, int iTreasureGrade, bool iHasReward, UnityAction<CommonDGPopupCtrl> iOnAcceptEvent, UnityAction<CommonDGPopupCtrl> iOnRejectEvent, UnityAction<CommonDGPopupCtrl> iOnClosedEvent ) {
		// Wraps the caller's callbacks so each one receives the popup; the accept and reject
		// callbacks are called without a null check, while the closed callback is checked.
		iPopup._disableOnButtonClicked  = false;
		iPopup.setMessage(string.Empty);
		iPopup.setTitle("コンティニュー");
		iPopup._panelSize = new Vector2( -120f, 1150f );
		iPopup.setButtonType( CommonDGPopupCtrl.ButtonType.Double );
		// With a reward, the accept button asks the player to watch a video to continue; otherwise
		// it simply says yes.
		iPopup.setAcceptButtonText( iHasReward ? "動画を視聴で コンティニュー" : "はい", false );
		iPopup.setRejectButtonText( "あきらめる", false );
		iPopup.setOnAcceptEvent( () => { iOnAcceptEvent( iPopup ); });
		iPopup.setOnRejectEvent( () => { iOnRejectEvent( iPopup ); });
		// The money label shows the configured cost of continuing, not a value passed in by the
		// caller.
		m_Money.text = AppDefine.instance._nums._continueStage.ToString();

		iPopup.setOnClosedEvent( () => {
			if( iOnClosedEvent != null ) {
				iOnClosedEvent( iPopup );
			}
		} );

		m_Score.text = iScore.ToString();

		// アイテム数の設定
		int[] countArray = new int[]{ iGunntBag1Count, iGunntBag2Count, iGunntBag3Count };
		// The loop runs over the count labels, but countArray has exactly three entries, so at
		// most three labels are used and m_GunnyBags needs at least as many entries as the labels.
		// A bag icon is hidden when its count is zero.
		for( int i = 0; i < m_GunnyBagsCount.Length; i++ ) {
			m_GunnyBags[ i ].SetActive( countArray[ i ] > 0 );
			m_GunnyBagsCount[ i ].text = string.Format( "x{0:00}", countArray[ i ] );
		}
		// These assignments replace the formatted text set in the loop, so a count of 3 shows as
		// "3", not "x03"; they need at least three count labels.
		m_GunnyBagsCount[ 0 ].text = iGunntBag1Count.ToString();
		m_GunnyBagsCount[ 1 ].text = iGunntBag2Count.ToString();
		m_GunnyBagsCount[ 2 ].text = iGunntBag3Count.ToString();
		m_TreasuresParent.gameObject.SetActive( iTreasureGrade > 0 );
		if( iTreasureGrade > 0 ) {
			setTreasure( iTreasureGrade );
		}
		// The "no items" text appears only when all three bag counts and the treasure grade add up
		// to zero or less; for example 0, 0, 0 and grade 0 shows it.
		m_NoItemsText.gameObject.SetActive( iGunntBag1Count + iGunntBag2Count + iGunntBag3Count + iTreasureGrade <= 0 );
	}

	/// <summary>
	/// Enables only the image at index grade − 1, so grade 2 shows the second image; a grade larger
	/// than the array enables none. The treasure count is always shown as 1.
	/// </summary>
	private void setTreasure( int iGrade ) {
		for( int i = 0; i < m_TreasureImages.Length; i++ ) {
			m_TreasureImages[ i ].enabled = iGrade.Equals( i + 1 );
		}
		m_TreasureCount.text = "1";
	}
}
