/*
 * Runs a mission screen with four tabs (Avatar, Score, Play, Other), each tied to a Toggle that
 * shows one panel and starts a load coroutine on a UserMissionCtrl component. onInitialize first
 * waits for the mission list from the UserMissionDataCtrl singleton, adds that component, loads
 * the popup and detail prefabs, sets each tab's NEW marker, wires the toggles and opens the Avatar
 * tab. m_entryType records the open tab, and setMissionData uses it to pick which list to clear
 * and which category number to save, passing the tab's handler along as the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/*====================================================
	シーン：ミッション
 ====================================================*/
public class Sc07Mission : SceneBase {

	/*==============================
	 * const
	 *=============================*/
	public enum EntryType{
		/// <summary>
		/// The underlying values 0 to 3 index m_entryObject in setGameObject, while NEW flags and
		/// saves use 1 to 4 for the same categories, so reordering members changes which panel a
		/// tab shows.
		/// </summary>
		Avatar,
		Score,
		Play,
		Other,
	}
	
	[Space]
	public EntryType m_entryType = EntryType.Avatar;

	/// <summary>
	/// Looked up on every access rather than cached, so it always goes through the current
	/// SceneCtrl instance.
	/// </summary>
	private PopupCtrl m_popupCtrl {
		get {
			return SceneCtrl.GetInstance()._sharedUI._popupCtrl;
		}
	}

	/// <summary>
	/// Both prefabs are filled in onInitialize, and createMSDetailPopup instantiates them, so a
	/// detail popup can only be built after initialization finishes.
	/// </summary>
	GameObject m_ResPopup = null;
	GameObject m_ResMSDetail = null;
	/// <summary>
	/// At most one detail popup is kept; creating a new one destroys the previous object first.
	/// </summary>
	CommonDGPopupCtrl m_MNDetailPopup;
	MNDetailCtrl m_MNDetailCtrl;
	
	/*==============================
	 * UnityEditor上Field
	 *=============================*/
	[Header("UserMissionCtrl")]
	public GameObject _dataObject = null;
	/// <summary>
	/// Added to _dataObject on the first loadMissionDataAsync call; every tab handler dereferences
	/// it, so none may run before that step.
	/// </summary>
	UserMissionCtrl m_userMissionCtrl = null;
	UserMissionDataCtrl m_userMissionDataCtrl;

	[Header("Avatar")]
	public Transform m_MNARparent = null;//(Avatarリスト）親オブジェクト
	public Toggle m_MNARToggle = null;
	public GameObject m_MNARNewFlg = null;

	[Header("Score")]
	List<TUserScoreMissionVEntity> m_MNSEDataList = null; //点数ミッションリスト
	List<GameObject> m_MNSEButtonPool = null; //(点数系)ボタンのList
	public Transform m_MNSEparent = null;//(点数系リスト）親オブジェクト
	public Toggle m_MNSEToggle = null;
	public GameObject m_MNSENewFlg = null;

	[Header("Play")]
	List<TUserPlayMissionVEntity> m_MNPYDataList = null; //プレイミッションリスト
	List<GameObject> m_MNPYButtonPool = null; //(プレイ系)ボタンのList
	public Transform m_MNPYparent = null;//(プレイ系)親オブジェクト
	public Toggle m_MNPYToggle = null;
	public GameObject m_MNPYNewFlg = null;

	[Header("Other")]
	List<TUserOtherMissionVEntity> m_MNORDataList = null; //その他リスト
	List<GameObject> m_MNORButtonPool = null; //リストのボタン格納場所
	public Transform m_MNORparent = null; //リストの親オブジェクト
	public Toggle m_MNORToggle = null;
	public GameObject m_MNORNewFlg = null;

	[Header("Scrollerbar")]
	[SerializeField]
	Transform m_scrollerbar; //ミッションリストのScrollerbar

	[Header("Debug")]
	public GameObject[] m_entryObject = new GameObject[4];
	public GameObject _dataEdit = null;


	/*==============================
	 * Awake(スクリプトインスタンス後に呼ばれる関数)
	 *=============================*/
	protected override void Awake(){
		base.Awake();
	}
	
	/*==============================
	 * Start(Awake後に一回呼ばれる関数)
	 *=============================*/
	protected override void Start () {
		base.Start();
	}

	/*==============================
	 * 初期化
	 *=============================*/
	protected override IEnumerator onInitialize () {
		m_userMissionDataCtrl = UserMissionDataCtrl.Instance;

		// Yielding the returned enumerator makes initialization wait until the mission list
		// request finishes before anything else runs.
		yield return m_userMissionDataCtrl.getMissionList();

		//ミッションのデータ復元
		yield return StartCoroutine(loadMissionDataAsync());

		//ポップアッププレハブの呼び出し
		ResourceRequest request = Resources.LoadAsync<GameObject>( ResourcePath.popup._commonDG );
		yield return request;
		m_ResPopup = request.asset as GameObject;
		//詳細プレハブの呼び出し
		request = Resources.LoadAsync<GameObject>( ResourcePath.mission._mnDetail );
		yield return request;
		m_ResMSDetail = request.asset as GameObject;

		// Values 1 to 4 are the category numbers that setMissionNewBtn maps to the four NEW
		// markers.
		for(int i = 1; i < 5; i ++){
			setMissionNewBtn(i);
		}

		//ヘッダーボタンのアタッチ
		m_MNARToggle.onValueChanged.AddListener(onClickBtnToAvatar);
		m_MNSEToggle.onValueChanged.AddListener(onClickBtnToScore);
		m_MNPYToggle.onValueChanged.AddListener(onClickBtnToPlay);
		m_MNORToggle.onValueChanged.AddListener(onClickBtnToOther);

		// Called directly so the Avatar panel is shown and loaded at startup; the toggle's own
		// isOn state is not changed here.
		onClickBtnToAvatar(true);
	}

	/*==============================
	 * 終了
	 *=============================*/
	protected override IEnumerator onTerminate () {
		return base.onTerminate ();
	}

	/*==============================
	 * エントリータイプの設定
	 *=============================*/
	void setEntryType(EntryType iEntryType){
		m_entryType = iEntryType;
	}

	/*==============================
	 * ポップアップ削除
	 *=============================*/
	void deletePopup(){
		m_popupCtrl.deleteList();
	}

	public void onClickBtnToMNDetailPopup(string iName,string iCount,Sprite iSprite){
		createMSDetailPopup(iName,iCount,iSprite);
	}

	/*==============================
	 *GameObjectの切り替え
	*=============================*/
	void setGameObject(EntryType _entry,bool ibool){

		setEntryType(_entry);

		// All four panels are hidden first, then only the one matching _entry is set to ibool, so
		// passing false leaves every panel hidden.
		Array enumArray = Enum.GetValues(typeof(EntryType));
		for(int i = 0; i < enumArray.Length; i++){
			m_entryObject[i].SetActive(false);
		}

		foreach (EntryType e in enumArray){
			if(_entry == e){
				m_entryObject[(int)e].SetActive(ibool);
			}
		}
	}

	/*==============================
	 * 初期データ呼び出し
	*=============================*/
	IEnumerator loadMissionDataAsync(){
		// The component is added and its resources loaded only once; later calls just wait one
		// frame.
		if(m_userMissionCtrl == null){
			m_userMissionCtrl = _dataObject.AddComponent<UserMissionCtrl>();
			yield return m_userMissionCtrl.loadResource();
		}
		yield return null;	
	}
	

	/*==============================
	 * NEWフラグの表示設定
	*=============================*/
	void setMissionNewBtn(int iCount){
		// Any value outside 1 to 4 changes no marker.
		switch(iCount){
		case 1:
			m_MNARNewFlg.SetActive(m_userMissionDataCtrl.getMissionReleasable(1));
			break;
		case 2:
			m_MNSENewFlg.SetActive(m_userMissionDataCtrl.getMissionReleasable(2));
			break;
		case 3:
			m_MNPYNewFlg.SetActive(m_userMissionDataCtrl.getMissionReleasable(3));
			break;
		case 4:
			m_MNORNewFlg.SetActive(m_userMissionDataCtrl.getMissionReleasable(4));
			break;
		}
	}


	void createMSDetailPopup(string iName,string iCount,Sprite iSprite){

		if(m_MNDetailPopup != null){
            Destroy(m_MNDetailPopup.gameObject);
        }

		// The detail prefab is handed to the popup, and getPrefab returns the object whose
		// MNDetailCtrl is filled with the item below.
		m_MNDetailPopup = Instantiate( m_ResPopup ).GetComponent<CommonDGPopupCtrl>();
		m_MNDetailPopup.name = "MSDetailPopup";
		m_MNDetailPopup.setPrefab (m_ResMSDetail);

		GameObject prefab = m_MNDetailPopup.getPrefab ();
		m_MNDetailCtrl = prefab.GetComponent<MNDetailCtrl> ();

		m_popupCtrl.setParent( m_MNDetailPopup.transform );
		// Fixed panel size and message offsets give the layout of this small single-button popup.
		m_MNDetailPopup.setPanel( new Vector2( -160, 850 ) );
		m_MNDetailPopup.setMessage (new Vector2 (0,50),new Vector2 (-80, -230));
		m_MNDetailPopup.setTitle("ミッション達成");
		m_MNDetailPopup.setPrefabType( CommonDGPopupCtrl.PrefabType.Little );
		m_MNDetailPopup.setMessageType( PopupBase.MessageType.Simple );//オブジェクトタイプ
        m_MNDetailPopup.setButtonType( CommonDGPopupCtrl.ButtonType.Single );//ポップアップのボタン数
        m_MNDetailPopup.setCansel( false );//「Cross」設定
        m_MNDetailPopup.setMessageTxt(false);
        m_MNDetailPopup.open ();

		m_MNDetailCtrl.setItem (iName,iCount,iSprite);
		m_MNDetailCtrl.open();

		// OK only closes the popup; the object stays referenced in m_MNDetailPopup until the next
		// createMSDetailPopup destroys it.
		m_MNDetailPopup.setOnOKEvent(delegate(){ 
            m_MNDetailPopup.close();
        } );
		m_MNDetailPopup.setOKButtonText ("OK",false);



	}

	/*==============================
	 * ミッションデータの保存
	*=============================*/
	public void setMissionData(string iMissionCD){


		// For the list tabs, the old data list is cleared and nulled and its buttons destroyed
		// before the save starts; the category number 1 to 4 and the tab's handler, whose
		// signature takes a bool, go to saveAsyc.
		switch(m_entryType){
		case EntryType.Avatar:
			m_userMissionCtrl.clearUAMNData();
			StartCoroutine(m_userMissionDataCtrl.saveAsyc(1,iMissionCD,onClickBtnToAvatar));
			break;
		case EntryType.Score:
			m_MNSEDataList.Clear();
			m_MNSEDataList = null;
			clearData (m_MNSEButtonPool);
			StartCoroutine(m_userMissionDataCtrl.saveAsyc(2,iMissionCD,onClickBtnToScore));

			break;
		case EntryType.Play:
			m_MNPYDataList.Clear();
			m_MNPYDataList = null;
			clearData (m_MNPYButtonPool);
			StartCoroutine(m_userMissionDataCtrl.saveAsyc(3,iMissionCD,onClickBtnToPlay));
			break;
		case EntryType.Other:
			m_MNORDataList.Clear();
			m_MNORDataList = null;
			clearData (m_MNORButtonPool);
			StartCoroutine(m_userMissionDataCtrl.saveAsyc(4,iMissionCD,onClickBtnToOther));
			break;
		}
	}

	/*==============================
	 * リストのボタン削除
	*=============================*/

	void clearData(List<GameObject> iMNButtonPool){
		// Each pooled button object is destroyed, then the list is emptied; the list object itself
		// is kept, so the same reference stays valid for the next load.
		for(int i = 0; i < iMNButtonPool.Count; i++){
			Destroy(iMNButtonPool[i].gameObject);
		}	
		iMNButtonPool.Clear ();
	}

	/// <summary>
	/// Exposes the serialized scrollbar transform to callers outside this scene class.
	/// </summary>
	public Transform getScrollerbar(){
		return m_scrollerbar;
	}
	
	public Transform getAvatarparent(){
		return m_MNARparent;
	}
	
	//スコアミッションリストを設定
	public void setScoreList(List<TUserScoreMissionVEntity> iMNSEDataList,List<GameObject> iMNSEButtonPool){
		m_MNSEDataList = iMNSEDataList;
		m_MNSEButtonPool = iMNSEButtonPool;
	}
	//プレイミッションリストを設定
	public void setPlayList(List<TUserPlayMissionVEntity> iMNPYDataList,List<GameObject> iMNPYButtonPool){
		m_MNPYDataList = iMNPYDataList;
		m_MNPYButtonPool = iMNPYButtonPool;
	}

	//その他ミッションリストを設定
	public void setOtherList(List<TUserOtherMissionVEntity> iMNORDataList,List<GameObject> iMNORButtonPool){
		m_MNORDataList = iMNORDataList;
		m_MNORButtonPool = iMNORButtonPool;
	}
	
	/*==============================
	 * ボタンクリック「アバター」
	*=============================*/
	public void onClickBtnToAvatar(bool iIsOn) {
		// Toggle-off events return at once, so only the toggle being turned on shows a panel.
		if(iIsOn == false){
			return;
		}
		// The analytics event is sent before the touch check, so it is logged even when a
		// multi-touch press is ignored.
		AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", string.Empty);
		
		// マルチタッチの場合は反応させない
		if( Input.touchCount <= 1 ){
			setMissionNewBtn(1);
			setGameObject(EntryType.Avatar,true);
			// The load runs as a coroutine on this scene, so the panel is switched at once while
			// its content arrives later.
			StartCoroutine (m_userMissionCtrl.loadAvatar());
		}
	}

	/*==============================
	 * ボタンクリック「スコア」
	*=============================*/
	public void onClickBtnToScore(bool iIsOn) {
		if(iIsOn == false){
			return;
		}
		AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", string.Empty);
		
		// マルチタッチの場合は反応させない
		if( Input.touchCount <= 1 ){
			setMissionNewBtn(2);
			setGameObject(EntryType.Score,true);
			// Passes the current score list, button pool and parent; after a save these depend on
			// what setScoreList has set since.
			StartCoroutine (m_userMissionCtrl.loadScore(m_MNSEDataList,m_MNSEButtonPool,m_MNSEparent));
		}
	}

	/*==============================
	 * ボタンクリック「プレイ」
	*=============================*/
	public void onClickBtnToPlay(bool iIsOn) {
		if(iIsOn == false){
			return;
		}
		AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", string.Empty);
		
		// マルチタッチの場合は反応させない
		if( Input.touchCount <= 1 ){
			setMissionNewBtn(3);
			setGameObject(EntryType.Play,true);
			// Same pattern as the Score tab, using the play list, pool and parent.
			StartCoroutine (m_userMissionCtrl.loadPlay(m_MNPYDataList,m_MNPYButtonPool,m_MNPYparent));
		}
	}

	/*==============================
	 * ボタンクリック「その他」
	*=============================*/
	public void onClickBtnToOther(bool iIsOn) {
		if(iIsOn == false){
			return;
		}
		AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", string.Empty);
		
		// マルチタッチの場合は反応させない
		if( Input.touchCount <= 1 ){
			setMissionNewBtn(4);
			setGameObject(EntryType.Other,true);
			// Same pattern again for the Other tab, with category 4 used for its NEW marker.
			StartCoroutine (m_userMissionCtrl.loadOther(m_MNORDataList,m_MNORButtonPool,m_MNORparent));
		}
	}

}
