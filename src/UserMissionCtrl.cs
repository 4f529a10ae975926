/*
 * Builds the mission list UI, one MNButtonCtrl button per mission, for four tabs: avatar, score,
 * play and other. loadResource must run first. It loads the button prefab and takes the mission
 * data singleton that every tab loader reads from. Each builder hides the tab's existing buttons
 * and reuses inactive ones before instantiating new ones. It then fills each button from its data
 * row and, for rewards ready to claim, wires a tap that records the mission on Sc07Mission and
 * opens the coin or item detail popup. The avatar tab keeps its data and pool in this class. The
 * other tabs get their data and pools from the caller and return the new pool through a
 * Sc07Mission callback.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections;
using System.Collections.Generic;

///=============================
///
///  ミッションリスト
///		実装内容：取得したデータをリスト表示
///		<para>	
///		・AVT = Avatar 
///		・ScoreMission 
///		・PlayMission 
///		・OtherMission
///		</para>
///	
///=============================
//=============================
///
///  ミッションリスト用のボタン生成
///
///=============================
public class UserMissionCtrl : MonoBehaviour{

	public enum EntryType{
		Avatar,
		Score,
		Play,
		Other
	}
	/// <summary>
	/// Name passed to newly instantiated buttons. It relies on MNButtonCtrl.EntryType having the
	/// same four member names, since the button parses the string back into its own enum.
	/// </summary>
	[Space]public EntryType		m_entryType;
	//表示するバナーの設定
	private List<TUserAvatarMissionVEntity>			m_UAMNDataList;
	//初期化したリストを格納*
	private List<GameObject>						m_UAMNButtonPool;
	//*を表示したい場所を指定
	private Transform								m_UAMNParent;
	//生成するボタン*
	private GameObject								m_ResMNButton;

	/// <summary>
	/// Scratch list that is replaced on every build. It collects the buttons shown by the latest
	/// build, whichever tab that was.
	/// </summary>
	[Header("MissionData")]
	public List<GameObject>							m_MNButtonPool;

	//	Sc07Missionの管理
	Sc07Mission										m_sc07Mission;

	//	一覧をまとめるScroll
	private Transform								m_parentScroller;
	/// <summary>
	/// Not read or written in this class.
	/// </summary>
	private Transform								m_parentTag;
	private Transform								m_parentAvater;

	//	ミッションデータの管理
	public UserMissionDataCtrl						m_UserMissionDataCtrl;

	//=============================
	///	初期化
	//=============================
	private void Awake(){
		// Sc07Mission must already exist in the scene when this Awake runs, or the next two lines
		// throw.
		m_sc07Mission 		= FindObjectOfType<Sc07Mission>();
		m_parentScroller	= m_sc07Mission.getScrollerbar();
		m_UAMNParent		= m_sc07Mission.getAvatarparent();
	}

	//=============================
	///   リソースの取得
	//=============================
	public IEnumerator loadResource(){
		// The prefab must finish loading before any build, because getFreeMNButton instantiates
		// from m_ResMNButton.
		ResourceRequest request = Resources.LoadAsync<GameObject> (ResourcePath.popupElement._mnButton);
		yield return request;
		this.m_ResMNButton = request.asset as GameObject;

		m_UserMissionDataCtrl = UserMissionDataCtrl.Instance;
		// Only the avatar tab is built eagerly. The other tabs wait for their load methods.
		yield return StartCoroutine (loadMissionList ());
	}

	public System.Collections.IEnumerator loadMissionList()
	{
		// An empty or null result exits early with a warning and builds no buttons, so any
		// previously built avatar buttons stay as they were.
		m_UAMNDataList	= m_UserMissionDataCtrl.getMissionAvatar();

		//	情報がない場合は終了
		if(m_UAMNDataList == null || m_UAMNDataList.Count == 0){
			Debug.LogWarning ("Has no UAMNDatas.");
			yield break;
		}
		//	ボタン生成
		createMissionAvatarList ();
		yield return null;
	}
	#region AvatarMissionList
	//=============================
	///	エントリータクの設定
	//=============================
	public void setEntryType(EntryType iEntryType){
		m_entryType 	= iEntryType;
	}
	//=============================
	///	ボタン用ボックス生成
	//=============================
	private void ButtonData(){
		// A fresh list is created, so a list handed out earlier (the stored avatar pool or one
		// given to a callback) is not altered by later adds.
		m_MNButtonPool = new List<GameObject>();
	}
	//=============================
	///	ボタン用ボックス登録
	//=============================
	private void setButtonData(){
		// Stores this build's buttons as the avatar pool. The next avatar build hides and reuses
		// them.
		m_UAMNButtonPool = m_MNButtonPool;
	}

	//=============================
	///	ミッションリストを削除【AVT】
	//=============================
	public void clearUAMNData(){
		// Setting the data list to null is what lets loadAvatar rebuild the avatar tab on its next
		// call. Both the data list and the pool must be non-null here, or this throws.
		m_UAMNDataList.Clear ();
		m_UAMNDataList = null;
		for(int i = 0; i < m_UAMNButtonPool.Count; ++i){
			Destroy (m_UAMNButtonPool [i].gameObject);
		}
		m_UAMNButtonPool.Clear ();
	}

	//=============================
	///
	///  取得したリストをもとにミッションリスト【AVT】
	///		<para>
	///		・リソースGET
	///		</para>
	///
	//=============================
	private void createMissionAvatarList(){
		// Every pooled button is hidden first, so getFreeMNButton hands them back in pool order.
		// With 3 pooled buttons and 5 rows, rows 0 to 2 reuse them and rows 3 and 4 instantiate
		// new ones.
		if(m_UAMNButtonPool != null){
			for (int i = 0; i < m_UAMNButtonPool.Count; i++) {
				m_UAMNButtonPool [i].SetActive (false);
			}
		}
		//*が格納されるリスト生成
		ButtonData();

		//	ボタンを生成
		for (int i = 0; i < m_UAMNDataList.Count; i++) {

			//	ミッションリストにバナーボタンを空いている場所に生成する*sクラス
			GameObject iButtonObject 						= getFreeMNButton (m_entryType.ToString (), m_UAMNButtonPool, m_UAMNParent);

			//	ボタン活性化
			iButtonObject.SetActive (true);

			//	ボタンをリストに登録する
			MNButtonCtrl buttonCtrl = iButtonObject.GetComponent<MNButtonCtrl>();

			//	表示する内容を渡す
			buttonCtrl.setMissionList (
				m_UAMNDataList [i].mission_title, 
				m_UAMNDataList [i].mission_text,
				m_UAMNDataList [i].mission_num,
				m_UAMNDataList [i].user_num,
				m_UAMNDataList [i].receipt_flg,
				m_UAMNDataList [i].incentive_cd,
				m_UAMNDataList [i].incentive_name,
				m_UAMNDataList [i].incentive_num);

			//	受け取りフラグ
			string iFlg 			= m_UAMNDataList [i].receipt_flg;

			//	ミッションCD
			string iMissionCD 		= m_UAMNDataList [i].mission_cd;

			//	アイテムCD
			string iIncentiveCD		= m_UAMNDataList [i].incentive_cd;


			// Only flag "1" wires a tap handler here. Flag "3" rows are made non-interactive by
			// the button itself.
			if(iFlg == "1"){
				//	イベントを登録し、表示する内容を選択する

				//	This is coin MN
				if (iIncentiveCD == "COIN") {
					// buttonCtrl and iMissionCD are declared inside the loop, so each lambda
					// captures its own row's values. The coin popup reads the coin count and coin
					// image instead of the item ones.
					buttonCtrl.setOnTappedEvent ((MNButtonCtrl button) => {

						//　AVTはデータをもたない
						m_sc07Mission.setMissionData(iMissionCD);		
						buttonCtrl.createMNDetailCoinPopup();

					});
				//	Others
				}else {
					buttonCtrl.setOnTappedEvent ((MNButtonCtrl button) => {

						//　AVTはデータをもたない
						m_sc07Mission.setMissionData(iMissionCD);		
						buttonCtrl.createMNDetailPopup();

					});
				}


			}




			//	リストに登録
			m_MNButtonPool.Add (iButtonObject);
		}
		//	ボタンが格納されたリストの登録
		setButtonData ();
	}


	#endregion

	#region ScoreMissionList
	//=============================
	///
	///  取得したリストをもとにミッションリスト【SE】
	///
	//=============================
	private void createMissionScoreList(List<TUserScoreMissionVEntity>	iMNDataList, List<GameObject> iMNButtonPool, Transform iParent, UnityAction<List<TUserScoreMissionVEntity>,List<GameObject>> iCallBack){

		// Same flow as the avatar build, but it uses the caller's pool and parent and does not
		// keep the result in this class.
		if(iMNButtonPool != null){
			for (int i = 0; i < iMNButtonPool.Count; i++) {
				iMNButtonPool [i].SetActive (false);
			}
		}
		//*が格納されるリスト生成
		ButtonData();
		//	ボタンを生成
		for (int i = 0; i < iMNDataList.Count; i++) {

			//	ミッションリストにバナーボタンを空いている場所に生成する*sクラス
			GameObject iMNObject 				= getFreeMNButton (m_entryType.ToString(), iMNButtonPool, iParent);

			//	ボタン活性化
			iMNObject.SetActive(true);

			//	ボタンをリストに登録する
			MNButtonCtrl buttonCtrl = iMNObject.GetComponent<MNButtonCtrl>();

			//	表示する内容を渡す
			buttonCtrl.setMissionList (
				iMNDataList[i].mission_title, 
				iMNDataList[i].mission_text, 
				iMNDataList[i].mission_num,
				iMNDataList[i].user_num,
				iMNDataList[i].receipt_flg,
				iMNDataList[i].incentive_cd,
				iMNDataList[i].incentive_name,
				iMNDataList[i].incentive_num
			);

			//	受け取りフラグ
			string iFlg 			= iMNDataList[i].receipt_flg;

			//	ミッションCD
			string iMissionCD 		= iMNDataList[i].mission_cd;

			//	アイテムCD
			string iIncentiveCD		= iMNDataList[i].incentive_cd;


			if(iFlg == "1"){
				//	イベントを登録し、表示する内容を選択する

				//	This is coin MN
				if (iIncentiveCD == "COIN") {
					// Coin rewards open the popup with the coin count and coin image. Every other
					// reward code uses the item count and item image.
					buttonCtrl.setOnTappedEvent ((MNButtonCtrl button) => {

						//　AVTはデータをもたない
						m_sc07Mission.setMissionData(iMissionCD);		
						buttonCtrl.createMNDetailCoinPopup();

					});
					//	Others
				}else {
					buttonCtrl.setOnTappedEvent ((MNButtonCtrl button) => {

						//　AVTはデータをもたない
						m_sc07Mission.setMissionData(iMissionCD);		
						buttonCtrl.createMNDetailPopup();

					});
				}
			}



			//	リストに登録
			m_MNButtonPool.Add (iMNObject);
		}
		// Hands the data and this build's button list to Sc07Mission so it can keep them for the
		// score tab. Later calls then pass that list back in as iMNButtonPool.
		iCallBack (iMNDataList, m_MNButtonPool);
	}
	#endregion


	#region PlayMissionList
	//=============================
	///
	///  取得したリストをもとにミッションリスト【PY】
	///
	//=============================
	private void createMissionPlayList(List<TUserPlayMissionVEntity>	iMNDataList, List<GameObject> iMNButtonPool, Transform iParent, UnityAction<List<TUserPlayMissionVEntity>,List<GameObject>> iCallBack){

		// Same flow as the score build, for play missions.
		if(iMNButtonPool != null){
			for (int i = 0; i < iMNButtonPool.Count; i++) {
				iMNButtonPool [i].SetActive (false);
			}
		}
		//*が格納されるリスト生成
		ButtonData();
		//	ボタンを生成
		for (int i = 0; i < iMNDataList.Count; i++) {

			//	ミッションリストにバナーボタンを空いている場所に生成する*sクラス
			GameObject iMNObject 				= getFreeMNButton (m_entryType.ToString(), iMNButtonPool, iParent);

			//	ボタン活性化
			iMNObject.SetActive(true);

			//	ボタンをリストに登録する
			MNButtonCtrl buttonCtrl = iMNObject.GetComponent<MNButtonCtrl>();

			//	表示する内容を渡す
			buttonCtrl.setMissionList (
				iMNDataList[i].mission_title, 
				iMNDataList[i].mission_text, 
				iMNDataList[i].mission_num,
				iMNDataList[i].user_num,
				iMNDataList[i].receipt_flg,
				iMNDataList[i].incentive_cd,
				iMNDataList[i].incentive_name,
				iMNDataList[i].incentive_num
			);

			//	受け取りフラグ
			string iFlg 			= iMNDataList[i].receipt_flg;

			//	ミッションCD
			string iMissionCD 		= iMNDataList[i].mission_cd;

			//	アイテムCD
			string iIncentiveCD		= iMNDataList[i].incentive_cd;


			if(iFlg == "1"){
				//	イベントを登録し、表示する内容を選択する

				//	This is coin MN
				if (iIncentiveCD == "COIN") {
					buttonCtrl.setOnTappedEvent ((MNButtonCtrl button) => {

						//　AVTはデータをもたない
						m_sc07Mission.setMissionData(iMissionCD);		
						buttonCtrl.createMNDetailCoinPopup();

					});
					//	Others
				}else {
					buttonCtrl.setOnTappedEvent ((MNButtonCtrl button) => {

						//　AVTはデータをもたない
						m_sc07Mission.setMissionData(iMissionCD);		
						buttonCtrl.createMNDetailPopup();

					});
				}
			}



			//	リストに登録
			m_MNButtonPool.Add (iMNObject);
		}
		// Returns the play data and its new button list to Sc07Mission.setPlayList.
		iCallBack (iMNDataList, m_MNButtonPool);
	}
	#endregion


	#region OtherMissionList
	//=============================
	///
	///  取得したリストをもとにミッションリスト【OT】
	///
	//=============================
	private void createMissionOtherList(List<TUserOtherMissionVEntity>	iMNDataList, List<GameObject> iMNButtonPool, Transform iParent, UnityAction<List<TUserOtherMissionVEntity>,List<GameObject>> iCallBack){


		// Same flow as the score build, for other missions.
		if(iMNButtonPool != null){
			for (int i = 0; i < iMNButtonPool.Count; i++) {
				iMNButtonPool [i].SetActive (false);
			}
		}
		//*が格納されるリスト生成
		ButtonData();
		//	ボタンを生成
		for (int i = 0; i < iMNDataList.Count; i++) {

			//	ミッションリストにバナーボタンを空いている場所に生成する*sクラス
			GameObject iMNObject 				= getFreeMNButton (m_entryType.ToString(), iMNButtonPool, iParent);

			//	ボタン活性化
			iMNObject.SetActive(true);

			//	ボタンをリストに登録する
			MNButtonCtrl buttonCtrl = iMNObject.GetComponent<MNButtonCtrl>();

			//	表示する内容を渡す
			buttonCtrl.setMissionList (
				iMNDataList[i].mission_title, 
				iMNDataList[i].mission_text, 
				iMNDataList[i].mission_num,
				iMNDataList[i].user_num,
				iMNDataList[i].receipt_flg,
				iMNDataList[i].incentive_cd,
				iMNDataList[i].incentive_name,
				iMNDataList[i].incentive_num
			);

			//	受け取りフラグ
			string iFlg 			= iMNDataList[i].receipt_flg;

			//	ミッションCD
			string iMissionCD 		= iMNDataList[i].mission_cd;

			//	アイテムCD
			string iIncentiveCD		= iMNDataList[i].incentive_cd;


			if(iFlg == "1"){
				//	イベントを登録し、表示する内容を選択する

				//	This is coin MN
				if (iIncentiveCD == "COIN") {
					buttonCtrl.setOnTappedEvent ((MNButtonCtrl button) => {

						//　AVTはデータをもたない
						m_sc07Mission.setMissionData(iMissionCD);		
						buttonCtrl.createMNDetailCoinPopup();

					});
					//	Others
				}else {
					buttonCtrl.setOnTappedEvent ((MNButtonCtrl button) => {

						//　AVTはデータをもたない
						m_sc07Mission.setMissionData(iMissionCD);		
						buttonCtrl.createMNDetailPopup();

					});
				}
			}



			//	リストに登録
			m_MNButtonPool.Add (iMNObject);
		}
		// Returns the other-mission data and its new button list to Sc07Mission.setOtherList.
		iCallBack (iMNDataList, m_MNButtonPool);
	}
	#endregion

	//================================================================================
	///	バナーを空いている場所に生成する
	///		<para>
	///		・対象タブのボタンPoolがなければPool[]なのでFor文が回らず空いてる場所がないので生成する
	///		既存のPool使われているかを判定して使用されていないものを返し生成しない
	///		</para>
	///	<param name="iMNButton">は生成された*を格納している配列</param>
	///	<param name="iParentObject">はバナーを表示したい場所</param>
	/// </summary>
	private GameObject getFreeMNButton(string iEntryType, List<GameObject> iMNButton, Transform iParentObject){

		//	リストがなければ生成
		if (iMNButton == null) {
			// This new list exists only inside this method, so the caller's reference stays null.
			iMNButton = new List<GameObject> ();
		}

		//	このBANNER用のボタンリストを回し
		for (int i = 0; i < iMNButton.Count; i++) {
			//	表示する場所に空きがあれば
			if (!iMNButton [i].activeSelf) {
				//	活性化してないゲームオブジェクトを返す
				return iMNButton [i];
			}
		}

		//	ボタンを生成
		GameObject		buttonObject		= Instantiate<GameObject> (m_ResMNButton);
		//	生成されたボタンからボタンクラスを参照
		MNButtonCtrl 	mnButtonObject 		= buttonObject.GetComponent<MNButtonCtrl> ();
		//	ボタンに引数の型を登録する
		mnButtonObject.setEntryType(iEntryType);
		//	どの親が管理するか登録する
		buttonObject.transform.SetParent (iParentObject, false);
		//	返却リストに登録する
		iMNButton.Add (buttonObject);
		//	元のものを活性化しないで
		this.m_ResMNButton.SetActive (false);

		//	生成したボタンを返して表示する
		return buttonObject;
	}

	#region Util

	/// <summary>
	/// Resets only the scroller's local position. x and z are forced to 0, and y takes the given
	/// value.
	/// </summary>
	private void setScrollerPosition(float iVector){
		m_parentScroller.localPosition = new Vector3 (0, iVector, 0);
	}

	#endregion

	#region loadingAvatarMission
	/// <summary>
	/// Always scrolls back to the top. The avatar data is fetched and built only on the first call
	/// or after clearUAMNData has set the data list to null.
	/// </summary>
	public IEnumerator loadAvatar(){
		setScrollerPosition(0);
		if(this.m_UAMNDataList == null)
		{
			setEntryType(EntryType.Avatar);
			yield return StartCoroutine(this.loadMissionList());
		}
	}
	#endregion
	#region loadingScoreMission
	/// <summary>
	/// A non-null iMNSEDataList means the tab is already built, so only the scroll resets. A null
	/// list fetches the score data and builds it. Empty data logs a warning and builds nothing.
	/// </summary>
	public IEnumerator loadScore(List<TUserScoreMissionVEntity>	iMNSEDataList, List<GameObject> iMNSEButtonPool, Transform iMNSEParent){
        setScrollerPosition(0);
		if(iMNSEDataList == null){
            iMNSEDataList	= m_UserMissionDataCtrl.getMissionScore();
            if(iMNSEDataList == null || iMNSEDataList.Count == 0){
				Debug.LogWarning ("Has no ScoreDatas");
				yield break;
			}
            setEntryType(EntryType.Score);
            // setEntryType runs before the build, so any button instantiated here gets "Score" as
            // its entry type.
            createMissionScoreList (iMNSEDataList, iMNSEButtonPool, iMNSEParent, m_sc07Mission.setScoreList);

		}
		yield return null;
	}
	#endregion
	#region loadingPlayMission
	/// <summary>
	/// Same flow as loadScore, using play data and setPlayList.
	/// </summary>
	public IEnumerator loadPlay(List<TUserPlayMissionVEntity> 	iMNPYDataList, List<GameObject> iMNPYButtonPool, Transform iMNPYParent){
        setScrollerPosition(0);
		if(iMNPYDataList == null){
            iMNPYDataList	= m_UserMissionDataCtrl.getMissionPlay();
            if(iMNPYDataList == null || iMNPYDataList.Count == 0){
				Debug.LogWarning ("Has no PlayDatas");
				yield break;
			}
            setEntryType(EntryType.Play);
            createMissionPlayList (iMNPYDataList, iMNPYButtonPool, iMNPYParent, m_sc07Mission.setPlayList);
        }
		yield return null;
	}
	#endregion
	#region loadingOtherMission
	/// <summary>
	/// Same flow as loadScore, using other-mission data and setOtherList.
	/// </summary>
	public IEnumerator loadOther(List<TUserOtherMissionVEntity> iMNORDataList, List<GameObject> iMNORButtonPool, Transform iMNORParent){
        setScrollerPosition(0);
		if(iMNORDataList == null){
            iMNORDataList	= m_UserMissionDataCtrl.getMissionOther();
            if(iMNORDataList == null || iMNORDataList.Count == 0){
				Debug.LogWarning ("Has no OtherDatas");
				yield break;
			}
            setEntryType(EntryType.Other);
            createMissionOtherList (iMNORDataList, iMNORButtonPool, iMNORParent, m_sc07Mission.setOtherList);
        }
		yield return null;
	}
	#endregion

}
