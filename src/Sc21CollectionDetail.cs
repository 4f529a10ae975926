/*
 * Shows one avatar's collection detail and lets the user page left or right through a filtered
 * list of the user's avatars. onInitialize loads the collection, then setObject reads the entry
 * type and ID from the leftover avatar icon clone, builds the list through getMyAvaterData, and
 * shows the detail and voice. The shared fields m_UADataList, m_UAData and m_avatarCD hold the
 * list, the current entry and the code whose voice and detail are on screen. The left and right
 * buttons send pending tap counts, stop the voice, clear m_UAData and run setIDList on AppCtrl.
 * isPushReloadButton, counted down in Update, throttles those presses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using VALVINOR;

public class Sc21CollectionDetail : SceneBase {

	//-------------------------------------------------------------------------------------------------
	//	Enum
	//-------------------------------------------------------------------------------------------------

	public enum EntryType {
		/// <summary>
		/// Values are parsed from strings with Enum.Parse, so incoming type strings must match
		/// these member names exactly or parsing throws.
		/// </summary>
		ID = 0,
		Recipe = 1,
		Skill = 2,
		Event = 3,
	}

	//-------------------------------------------------------------------------------------------------
	//	Local
	//-------------------------------------------------------------------------------------------------

	private PopupCtrl m_popupCtrl {
		// Fetched from the SceneCtrl singleton on every access rather than cached.
		get { return SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl; }
	}
	private HeaderCtrl m_headerCtrl {
		get { return SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._headerCtrl; }
	}
	private BackButtonCtrl m_backbuttonCtrl {
		get { return SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._backButtonCtrl; }
	}

	//-------------------------------------------------------------------------------------------------

	protected override void Awake()
	{
		// Passes the scene instance and voice controller to the shared back button and header
		// before the base Awake runs.
		var detail = Sc21CollectionDetail.FindObjectOfType<Sc21CollectionDetail>();
		if (detail != null)
		{
			m_backbuttonCtrl.setCollectionDetail(detail, _avatarVoiceCtrl);
			m_headerCtrl.setCollectionDetail(detail, _avatarVoiceCtrl);
		}

		base.Awake();
	}

	protected override void Start()
	{
		m_LeftBtn.onClick.AddListener(() =>
		{
			// A press made while more than one finger is down is ignored, so multi-touch does not
			// page.
			if (Input.touchCount > 1)
			{
				return;
			}
			onClickBtnToLeft();
		});
		m_RightBtn.onClick.AddListener(() =>
		{
			if (Input.touchCount > 1)
			{
				return;
			}
			onClickBtnToRight();
		});
	}

	//-------------------------------------------------------------------------------------------------

	#region Initialize
	protected override IEnumerator onInitialize()
	{
		m_userAvaterDataCtrl = UserAvatarDataCtrl.Instance;
		// The collection must finish loading before setObject reads from it; setObject is started
		// without being awaited.
		yield return m_userAvaterDataCtrl.loadCollectionAsyc();

		StartCoroutine("setObject");
	}
	#endregion

	#region onTerminate
	protected override IEnumerator onTerminate() {
		return base.onTerminate();
	}
	#endregion

	//-------------------------------------------------------------------------------------------------

	#region Button
	private void Update() {	
		if (isPushReloadButton) {   
			// Counts down the throttle window; for example with m_CountTime 0.5, paging is
			// accepted again about half a second after the last accepted press.
			m_WaitTime -= Time.deltaTime;
			if (m_WaitTime < 0.0f) {
				isPushReloadButton = false;
			}
		}
	}  
	#endregion

	#region private
	private void setEntryType(string iEntryType) {   
		m_entryType = (Sc21CollectionDetail.EntryType)Enum.Parse(typeof(Sc21CollectionDetail.EntryType), iEntryType);
	}
	#endregion

	#region Object
	private IEnumerator setObject() {
		m_UADataList = null;

		// Requires the icon clone named "Avatar_ICON(Clone)" to exist; it carries the entry type
		// and avatar ID chosen before this scene.
		m_avaterPrefab = GameObject.Find("Avatar_ICON(Clone)").gameObject;
		// Yielding a plain object only waits one frame.
		yield return m_avaterPrefab;
		var avatarCtrl = m_avaterPrefab.GetComponent<AvatarButtonCtrl>();
		setEntryType(avatarCtrl.getEntryType());
		RecipeData.Instance.recipeType = m_entryType.ToString ();

		// m_UADataList was set to null above so getMyAvaterData rebuilds it for this entry type.
		yield return StartCoroutine("getMyAvaterData", m_entryType.ToString());

		m_UAData = m_userAvaterDataCtrl.getAvatarDetail(m_UADataList, avatarCtrl.getID());
		m_avatarCD = m_UAData.avatar_cd;
		yield return _avatarVoiceCtrl.setAvatarVoice(m_avatarCD);

		yield return _avatarDetailCtrl.setAvaterData (
			m_UAData.avatar_name, 
			m_UAData.avatar_num,
			m_UAData.avatar_cd,
			m_UAData.description,
			m_UAData.skill_type,
			m_UAData.collection_scale,
			m_UAData.collection_angle,
			m_UAData.collection_relative_x,
			m_UAData.collection_relative_y,
			m_UAData.read_flg.Equals("1"),
			m_UAData.favorite_flg.Equals("1"),
			m_UAData.my_avater_flg.Equals("1")
		);

		// On first view the read state is saved remotely and set locally, so it is not sent again.
		if ( ! m_UAData.read_flg.Equals( "1" ) )
		{
			setNewAvatarRead();
			m_UAData.read_flg = "1";
		}

		// The icon is destroyed once its type and ID have been read.
		GameObject.Destroy(m_avaterPrefab.gameObject);
		m_avaterPrefab = null;

		yield return null;
	}
	#endregion

	#region myCollection
	private IEnumerator getMyAvaterData( string iType ) {
		var iEntryType = (Sc21CollectionDetail.EntryType)Enum.Parse(typeof(Sc21CollectionDetail.EntryType), iType);
		yield return iEntryType;

		var iUADataList = new List<TUserAvatarListVEntity>();
		// The new list is replaced at once by the full collection detail list.
		iUADataList = m_userAvaterDataCtrl.getMyCollectionDetailList();
		// Filtering runs only when no list exists yet.
		if (m_UADataList == null) {
			switch (iEntryType)
			{
				case EntryType.ID:
					m_UADataList = iUADataList;
					break;
				case EntryType.Event:
					m_UADataList = m_userAvaterDataCtrl.getEventList(iUADataList, "1");
					break;
				case EntryType.Recipe:
					m_UADataList = m_userAvaterDataCtrl.getRecipeTypeList(iUADataList);
					break;
				case EntryType.Skill:
					m_UADataList = m_userAvaterDataCtrl.getSkillList(iUADataList);
					break;
			}

			// With an empty result it warns and stops before renumbering, leaving the list empty
			// or null for the caller.
			if (m_UADataList == null || m_UADataList.Count == 0) {
				Debug.LogWarning(string.Format("Has no {0}Datas.", iEntryType.ToString()));
				yield break;
			}
		}

		// Renumbers the list so each entry's id equals its position.
		StartCoroutine("setID", m_UADataList);
		yield return null;
	}
	private IEnumerator setID(List<TUserAvatarListVEntity> iDataList) {
		for (int i = 0; i < iDataList.Count; i++) {
			// For example, the third entry gets id 2.
			iDataList[i].id = i;
		}
		yield return null;
	}
	#endregion


	#region AvatarDetailCtrl
	#region public
	public void setNewAvatarRead() {
		string avatarCD = m_UAData.avatar_cd;
		// Save kind 2 with an empty value is the call used to mark an avatar as read.
		StartCoroutine (m_userAvaterDataCtrl.saveAsyc (2, avatarCD, string.Empty));
	}
	public int setID( string iAvatarName ) {
		// Maps an avatar name to its id in the current list.
		int newID = m_userAvaterDataCtrl.getAvatarDetailID(m_UADataList, iAvatarName);
		return newID;
	}
	#endregion

	#region IDList
	private IEnumerator setIDList( int iID ) {

		m_UAData = m_userAvaterDataCtrl.getAvatarDetail (m_UADataList, iID);
		// For the entry with id 0, a zero avatar_num is raised to 1 and its lock flag is set to
		// "1".
		if (m_UAData .id == 0) {
			if (m_UAData.avatar_num == 0) {
				m_UAData.avatar_num = 1;
			}
			m_UAData.lock_state_flg = "1";
		}

		// Voice and detail reload only when the avatar code changes, so paging that lands on the
		// same avatar leaves the display as it is.
		if (m_avatarCD != m_UAData.avatar_cd) {
			m_avatarCD = m_UAData.avatar_cd;
			yield return _avatarVoiceCtrl.setAvatarVoice(m_avatarCD);

			yield return _avatarDetailCtrl.setAvaterData(m_UAData.avatar_name, m_UAData.avatar_num, m_UAData.avatar_cd, m_UAData.description, m_UAData.skill_type, m_UAData.collection_scale, m_UAData.collection_angle, m_UAData.collection_relative_x, m_UAData.collection_relative_y, m_UAData.read_flg.Equals("1"), m_UAData.favorite_flg.Equals("1"), m_UAData.my_avater_flg.Equals("1"));
			
			if (!m_UAData.read_flg.Equals("1"))
			{
				setNewAvatarRead();
				m_UAData.read_flg = "1";
			}
		}
	}
	#endregion
	#endregion

	//-------------------------------------------------------------------------------------------------

	#region AvatarTapCtrl
	public IEnumerator setAvatarTapData() {	
		// Sends the tap count with kind "2" only when at least one tap was counted.
		if (m_avatarTapCtrl.getAvatarCount() > 0) 
			yield return m_userAvaterDataCtrl.setTapAvatar(m_avatarCD, m_avatarTapCtrl.getAvatarCount(), "2");
	}
	#endregion

	#region Button
	public void onClickBtnToAvater() {

		string iAvatarCD = m_UAData.avatar_cd;
		// Clears the flag on the previously selected avatar and sets it on this one locally, then
		// starts the server update without waiting.
		var maeAvater = m_userAvaterDataCtrl.getSelectAvatar(m_UADataList);
		maeAvater.my_avater_flg = "0";
		m_UAData.my_avater_flg = "1";
		StartCoroutine (m_userAvaterDataCtrl.setUserAvatar(iAvatarCD));

		_avatarDetailCtrl.setAvatar (_avatarDetailCtrl.getAvater());
	}

	public void onClickBtnToBookmark() {

		string iAvatarCD = m_UAData.avatar_cd;
		string iFlg = "0";
		// The favorite flag follows the detail control's current bookmark state and is saved with
		// kind 1.
		if (_avatarDetailCtrl.getBookmark()) {	
			iFlg = "1";
			m_UAData.favorite_flg = "1";
		} else {
			m_UAData.favorite_flg = "0";
		}
		StartCoroutine (m_userAvaterDataCtrl.saveAsyc (1, iAvatarCD, iFlg));

		_avatarDetailCtrl.setBookmark (_avatarDetailCtrl.getBookmark());
	}
	#endregion

	public void onClickBtnToLeft () {
		// Presses inside the throttle window are dropped.
		if (isPushReloadButton) { return; }
		isPushReloadButton = true;

		//前のデータを送信
		if(m_avatarTapCtrl.getAvatarCount() > 0) {
			// StartCoroutine runs setAvatarTapData up to its first yield at once, so the count is
			// read before clearAvatarCount resets it; running on AppCtrl keeps the send going
			// independently of this scene object.
			SingletonMonoBehaviour<AppCtrl>.GetInstance ().StartCoroutine (setAvatarTapData ());
			//初期化
			m_avatarTapCtrl.clearAvatarCount();
		}
		//音声停止
		_avatarVoiceCtrl.stopSE();
		if (m_UAData != null) {
			m_UAData = null;
		}

		// Asks for the previous index; a negative result means the first entry is already shown
		// and nothing loads.
		int iID = _avatarDetailCtrl.getID (m_UADataList, false);
		if (iID >= 0) {
			SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine (setIDList (iID));
		}

		// The window restarts on every accepted press, even when no move happens.
		m_WaitTime = m_CountTime;
	}

	public void onClickBtnToRight() {
		if (isPushReloadButton) { return; }
		isPushReloadButton = true;

		//前のデータを送信
		if(m_avatarTapCtrl.getAvatarCount() > 0) {
			SingletonMonoBehaviour<AppCtrl>.GetInstance ().StartCoroutine (setAvatarTapData ());
			//初期化
			m_avatarTapCtrl.clearAvatarCount();
		}
		//音声停止
		_avatarVoiceCtrl.stopSE();
		if (m_UAData != null) {
			m_UAData = null;
		}

		// Asks for the next index; a result past the last entry loads nothing.
		int iID = _avatarDetailCtrl.getID (m_UADataList, true);
		if (iID <= (m_UADataList.Count - 1)) {
			SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine (setIDList (iID));
		}

		m_WaitTime = m_CountTime;
	}

	//-------------------------------------------------------------------------------------------------

	private void OnApplicationPause( bool iPauseStatus ) {
		//前のデータを送信
		if(m_avatarTapCtrl.getAvatarCount() > 0) SingletonMonoBehaviour<AppCtrl>.GetInstance ().StartCoroutine (setAvatarTapData ());
	}

	//-------------------------------------------------------------------------------------------------

	[Space]
	public EntryType m_entryType;

	[Header("UserAvatarDataCtrl")]
	private UserAvatarDataCtrl	m_userAvaterDataCtrl;

	[Header("AvatarCD")]
	private string m_avatarCD;

	[Header("AvaterPrefab")]
	[SerializeField]
	private GameObject m_avaterPrefab;
	[SerializeField]
	private TUserAvatarListVEntity m_UAData;
	/// <summary>
	/// Filtered list shared by paging, lookups and selection changes; entries' ids match their
	/// positions.
	/// </summary>
	[SerializeField]
	private List<TUserAvatarListVEntity> m_UADataList;

	[Header("AvatarDetailCtrl")]
	[SerializeField]
	private AvatarDetailCtrl _avatarDetailCtrl;

	[Header("TapButton")]
	[SerializeField]
	private bool isPushReloadButton;
	[SerializeField]
	private float m_WaitTime;
	/// <summary>
	/// Length in seconds of the throttle window copied into m_WaitTime.
	/// </summary>
	[SerializeField]
	private float m_CountTime;

	[SerializeField]
	private Button m_LeftBtn;
	[SerializeField]
	private Button m_RightBtn;

	[SerializeField]
	private AvatarTapCtrl m_avatarTapCtrl;

	[Header("AvatarVoice")]
	[SerializeField]
	private AvatarVoiceCtrl _avatarVoiceCtrl;

	[SerializeField]
	private int m_avatarAnimTap;

}
