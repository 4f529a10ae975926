/*
 * Runs a map selection scene. Initialization loads user, stage, item and event map data in order,
 * loads three prefabs, and hands the selectable map list to the select-map controller. It then
 * wires buttons that step between maps, open a map list popup, or jump to an event stage. Tapping
 * a map object or the event button stores the map id and event flag in StageInfo and changes to
 * the Sc10SelectStage scene. When a map release is pending, or forced in debug mode, a release
 * animation plays before the shared UI is enabled. OnEnable and OnDisable swap the shared
 * background.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using VALVINOR.SoundManagement;
using BR.Inputs;
using System.IO;

public class Sc14SelectMap : SceneBase
{
	[SerializeField]
	private Camera m_3DCamera;
	[SerializeField]
	private SelectMapCtrl m_SelectMap;

	[Header ("UI")]
	[SerializeField]
	private Sprite m_Background;
	[SerializeField]
	private GameObject m_GUIParent;
	[SerializeField]
	private Button m_BtnToEventStage;
	[SerializeField]
	private Text m_MapName;
	[SerializeField]
	private Button m_BtnOpenMapList;
	[SerializeField]
	private Button m_BtnToLeft;
	[SerializeField]
	private Button m_BtnToRight;
	[SerializeField]
	private Button m_TouchMapArea;
	[SerializeField]
	private Image m_FadePanel;
	[SerializeField]
	private RawImage m_EventBanner;

	[Header ("Debugs")]
	[SerializeField]
	private bool m_UseForceReleaseMap;

	private GameObject m_ResPopup;
	private GameObject m_ResMapList;
	private GameObject m_ResSelectMapButton;
	private List<MMapVEntity> m_MapEntities;
	private List<MMapVEntity> m_EventMaps;


	private TouchManager m_TouchManager{
		get{ return TouchManager.GetInstance (); }
	}

	protected override IEnumerator onInitialize ()
	{
		SceneCtrl.GetInstance()._isFirst = false;
		yield return new SelectStageDataCtrl().loadUserDataAsyc ();
		yield return new SelectStageDataCtrl().loadStageDataAsync (false);
		yield return new ItemDataCtrl ().loadAsync ();
		// The iterator is kept so its result can be read once it has run to completion.
		IEnumerator eventMapsIterator = new SelectStageDataCtrl ().loadEventMapAsync ();
		yield return eventMapsIterator;
		// Current holds the last value the nested coroutine yielded; if that is not a list of
		// MMapVEntity the cast gives null, which hasEvents treats as having no events.
		m_EventMaps = eventMapsIterator.Current as List<MMapVEntity>;

		m_MapEntities = new SelectStageDataCtrl ().getSelectableMapList ();
		// The prefabs must be loaded before openMapListPopup runs, and that listener is only
		// attached further down.
		yield return loadAssetsAsync ();
		yield return m_SelectMap.initializeAsync (m_3DCamera, m_MapEntities, 
			(MMapVEntity arg0) => {
				m_MapName.text = arg0.map_name;
			});
		m_BtnOpenMapList.onClick.AddListener(openMapListPopup);
		m_BtnToLeft.onClick.AddListener(m_SelectMap.decrementMap);
		m_BtnToRight.onClick.AddListener(m_SelectMap.incrementMap);

		// With zero or one selectable map there is nothing to step to, so both arrow buttons are
		// disabled.
		m_BtnToLeft.interactable = m_MapEntities.Count > 1;
		m_BtnToRight.interactable = m_MapEntities.Count > 1;

		// The event entry is offered only outside the tutorial, and both the button and the banner
		// always use the first event map.
		if(!SceneCtrl.GetInstance()._isTutorial && hasEvents()) {
			m_BtnToEventStage.gameObject.SetActive(true);
			m_BtnToEventStage.onClick.AddListener(()=> {
				StageInfo._mapId = m_EventMaps[0].map_id;
				StageInfo._isEventMap = true;
				AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc10SelectStage")._index);
			});

			// The banner file name pads the map id to four digits, so map_id 7 gives
			// "EventStage0007.png" under AppCtrl.eventBannerPath.
			using(WWW www = new WWW(Path.Combine(AppCtrl.eventBannerPath, "EventStage" + m_EventMaps[0].map_id.ToString("0000") + ".png" ))){
				yield return www;
				m_EventBanner.texture = www.texture;
			}
			m_EventBanner.gameObject.SetActive(true);
		} else {
			m_BtnToEventStage.gameObject.SetActive(false);
			m_EventBanner.gameObject.SetActive(false);
		}

		m_TouchMapArea.onClick.AddListener(() => {
			MapObjectCtrl tappedMap = null;
			if(m_SelectMap.tryTapMapObject(out tappedMap)) {
				StageInfo._mapId = tappedMap._entity.map_id;
				StageInfo._isEventMap = false;
				SoundManager.GetInstance().playSE(ResourcePath.audio._se._buttonOK);
				AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc10SelectStage")._index);
			}
		});

		StageInfo._isSelectClearedStage = false;

		// && binds tighter than ||, so this reads (debug mode and forced release) or a pending
		// release; the released map is taken to be the last entry of the selectable list.
		if(AppCtrl.isDebugMode && m_UseForceReleaseMap || StageInfo._hasReleasedMap) {
			MMapVEntity map = m_MapEntities[m_MapEntities.Count - 1];

			var request = AssetBundles.AssetBundleManager.LoadAssetAsync<GameObject>(ResourcePath.selectMap._releaseMap);
			yield return request;

			Transform instanceTr = GameObject.Instantiate(request.GetAsset<GameObject>()).transform;
			instanceTr.SetParent(transform, false);
			ReleaseMapCtrl releaseMap = instanceTr.GetComponent<ReleaseMapCtrl>();
			yield return releaseMap.loadAssetsAsync(map.map_cd);
			// Started rather than yielded, so onInitialize finishes while the release animation is
			// still playing.
			StartCoroutine(releaseMapAsync(releaseMap, map.map_name));
		} else {
			m_FadePanel.gameObject.SetActive(false);
			SceneCtrl.GetInstance()._sharedUI.setEnable(true);
		}
	}

	/// <summary>
	/// Hides the shared UI, the GUI and the map objects while the release animation plays, then
	/// fades a white panel out. It clears _hasReleasedMap at the end so the animation does not play
	/// again on the next visit.
	/// </summary>
	private IEnumerator releaseMapAsync(ReleaseMapCtrl iReleaseMap, string iMapName) {
		SceneCtrl.GetInstance()._sharedUI.setEnable(false);
		m_GUIParent.SetActive(false);
		m_SelectMap.setEnableMapObjects(false);

		yield return iReleaseMap.playReleaseMapAsync(iMapName);
		
		m_SelectMap.setEnableMapObjects(true);
		m_GUIParent.SetActive(true);
		m_FadePanel.gameObject.SetActive(true);
		m_FadePanel.color = Color.white;
		
		yield return new WaitForSeconds(0.5f);
		// The alpha is 1 minus the elapsed time, so after 0.25 s the panel is at 0.75 alpha, and
		// it is gone after about one second.
		for(float i = 0; i < 1; i += Time.deltaTime) {
			m_FadePanel.color = new Color(1, 1, 1, 1 - i);
			yield return 0;
		}
		m_FadePanel.gameObject.SetActive(false);

		SceneCtrl.GetInstance()._sharedUI.setEnable(true);
		StageInfo._hasReleasedMap = false;
	}

	protected override void playBGM ()
	{
		SoundManager.GetInstance().playBGM(ResourcePath.audio._bgm._selectMap);
	}

	private IEnumerator loadAssetsAsync() {
		ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
		yield return request;
		m_ResPopup = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.selectMap._mapListPanel);
		yield return request;
		m_ResMapList = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.selectMap._selectMapButton);
		yield return request;
		m_ResSelectMapButton = request.asset as GameObject;
	}

	/// <summary>
	/// Builds one button per selectable map inside a common popup. Touch input is disabled while
	/// the popup is open, and closeAction turns it back on when the popup closes.
	/// </summary>
	private void openMapListPopup() {
		UnityEngine.Events.UnityAction<CommonDGPopupCtrl> cancelAction = (CommonDGPopupCtrl arg0) => {
			arg0.close ();
		};
		UnityEngine.Events.UnityAction<CommonDGPopupCtrl> closeAction = (CommonDGPopupCtrl arg0) => {
			m_TouchManager.SetActive(true);
		};

		var popup = MapListPanelCtrl.createInstance(m_ResPopup, 
			m_ResMapList, cancelAction, closeAction);
		var popupPrefab = popup.getPrefab().GetComponent<MapListPanelCtrl>();

		for(int i = 0; i < m_MapEntities.Count; i++) {
			// entity is declared inside the loop, so each button's lambda captures its own map
			// rather than the last one.
			var entity = m_MapEntities[i];

			var buttonCtrl = GameObject.Instantiate(m_ResSelectMapButton).GetComponent<SelectMapButtonCtrl>();
			buttonCtrl.initialize(entity.map_name, entity.map_cd, () => {
				// The popup closes only if the controller accepts the rotation request; otherwise
				// it stays open.
				if(m_SelectMap.tryStartRotateEarth(entity.map_name)) {
					popup.close();
				}
			}, m_SelectMap.isCurrentMap(entity.map_name));
			popupPrefab.addSelectMapButton(buttonCtrl);
		}
		popup.open();

		m_TouchManager.SetActive(false);
	}

	private bool hasEvents() {
		return m_EventMaps != null && m_EventMaps.Count > 0;
	}

	void OnEnable() {
		SceneCtrl.GetInstance()._backGroundImage.sprite = m_Background;
		SceneCtrl.GetInstance()._backGroundImage.color = Color.white;
	}

	/// <summary>
	/// Restores a plain black background with no sprite when the scene is disabled.
	/// </summary>
	void OnDisable() {
		SceneCtrl.GetInstance()._backGroundImage.sprite = null;
		SceneCtrl.GetInstance()._backGroundImage.color = Color.black;
	}
}
