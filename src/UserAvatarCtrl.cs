/*
 * Builds the avatar collection list from pooled avatar buttons, optionally grouped under tag
 * headers by recipe category or skill. Each button is linked to a detail-data entry, given a tap
 * handler and counted toward the completion rate. loadResource must run first: it loads the button
 * and tag prefabs, fetches both lists from UserAvatarDataCtrl and numbers them. loadID builds the
 * ID view while m_UAButtonPool is null, and loadAvaterData builds Recipe, Skill or Event views
 * from filtered lists. createAvaterList does the work for every view, with m_Count, m_AvaterNum
 * and m_parentAvater as per-build state that clearAvater resets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using VALVINOR;
using AssetBundles;

// Var9000_User_Avatar
public class UserAvatarCtrl : MonoBehaviour
{
	// メイン処理（ユーザーのアバターリストを表示する処理に使用）
	// 呼び出し元：UserAvatarDataCtrl
	// AvatarButtonObject内で台紙を設置：第1階層
	// エントリーを設置 : 第2階層
	// 呼び出し先：AvatarButtonCtrl
	// AvatarButtonのデータ収集、台紙、エントリーの設置

	public enum EntryType
	{
		ID,
		Recipe,
		Skill,
		Event,
	};
	[Space(10)]
	public EntryType m_entryType;

	[SerializeField] private List<TUserAvatarListVEntity> m_UADataList = null;
	[SerializeField] private List<GameObject> m_UAButtonPool = null;
	private List<GameObject> m_UAEntryPool = null;
	private GameObject m_ResUAButton = null;
	private GameObject m_ResUAEntry = null;
	private Sc20Collections m_sc20Collections;

	private Transform m_parentScroller;
	private Transform m_parentTag;
	/// <summary>
	/// This is the current tag container; while it is set, new buttons are parented under it
	/// instead of the list parent.
	/// </summary>
	private Transform m_parentAvater;
	public UserAvatarDataCtrl m_UserAvatarDataCtrl;
	[Header ("AvatarDetailData")]
	[SerializeField] private List<TUserAvatarListVEntity> m_UADetailData = null;
	[SerializeField] private List<TUserAvatarListVEntity> m_UADetailDataList = null;
	/// <summary>
	/// Cursor into the detail list used by setAvatarID; it advances only on a name match.
	/// </summary>
	private int m_Count;
	[Header("Count")]
	private int m_AvaterNum;
	private int m_AvaterMax;

	void Awake ()
	{
		m_sc20Collections = FindObjectOfType<Sc20Collections> ();
		m_parentScroller = m_sc20Collections.getScrollerbar ();
		m_parentTag = m_sc20Collections.getIDparent ();
	}

	public IEnumerator loadResource()
	{
		ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.popupElement._userAvatarButton);
		yield return request;
		m_ResUAButton = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.collections._tagAR);
		yield return request;
		m_ResUAEntry = request.asset as GameObject;

		m_UserAvatarDataCtrl = UserAvatarDataCtrl.Instance;
		m_UADataList = m_UserAvatarDataCtrl.getMyCollectionsList ();
		m_UADetailData = m_UserAvatarDataCtrl.getMyCollectionDetailList ();

		// setID renumbers each list 0..n-1, so an entry's id is its position in its own list.
		yield return setID (m_UADataList);
		yield return setID (m_UADetailData);
	}

	private IEnumerator loadAvaterList() // "ID"
	{
		// VIEW → CTRL（AWAKE）
		// AvaterList
		m_UADataList = m_UserAvatarDataCtrl.getMyCollectionsList ();
		m_UADetailData = m_UserAvatarDataCtrl.getMyCollectionDetailList ();

		yield return StartCoroutine (setID (m_UADataList));
		yield return StartCoroutine (setID (m_UADetailData));


		if (m_UADataList == null || m_UADataList.Count == 0) {
			Debug.LogWarning("Has no UADatas.");
			yield break;
		}


		createAvaterList(m_UADataList,m_UAButtonPool,m_UAEntryPool,m_parentTag);
		// After the build, the pool is taken from Sc20Collections, and loadID rebuilds only while
		// it is null.
		m_UAButtonPool = m_sc20Collections.setChildObject ();

		yield return null;
	}
	public void clearAvater()
	{
		m_parentAvater = null;
		m_Count = 0;
		m_AvaterNum = 0;
	}
	private void setEntryType(EntryType iEntryType)
	{
		m_entryType = iEntryType;
	}
	private void createTagList(EntryType iEntryType, TUserAvatarListVEntity iUADataList, List<GameObject> iUAEntryPool, Transform iParent)
	{
		// AvaterList
		GameObject iPrefabInstance = getEntryTag (iUAEntryPool, iParent);
		TagViewCtrl ctrl = iPrefabInstance.GetComponent<TagViewCtrl> ();

		// Only Recipe and Skill tags get a label. The tag's container becomes m_parentAvater for
		// the buttons that follow.
		switch (iEntryType) {
		case EntryType.Recipe:
				ctrl.setTag (m_UserAvatarDataCtrl.getRecipeTypeName (iUADataList.avatar_category_type));
				break;
		case EntryType.Skill:
				ctrl.setTag (m_UserAvatarDataCtrl.getSkillName (iUADataList.skill_type));
				break;
		}

		m_parentAvater  = ctrl.setParent ();
	}
	/// <summary>
	/// Walks the detail list in step with the list being built, so both lists must share their
	/// order. ID views use m_UADetailData and other views use m_UADetailDataList. On a name match
	/// the entry takes the detail id and the cursor moves on, stopping at the last index. A miss
	/// gives 0, the same value as a match with the first detail entry. Example: detail [A, B]
	/// against list [A, X, B] gives ids 0, 0, 1.
	/// </summary>
	private int setAvatarID(string iEntryType, TUserAvatarListVEntity iUAData) // "ID"
	{
		// AvaterDetailDataの引き当て（名前で一致させる）
		List<TUserAvatarListVEntity> iUADetailData = iEntryType == "ID" ? m_UADetailData : m_UADetailDataList;
		if (iUADetailData == null || iUADetailData.Count == 0) {
			return 0;
		}

		if (iUAData.avatar_name == iUADetailData[m_Count].avatar_name) {
			iUAData.id = iUADetailData [m_Count].id;
			if (iUADetailData.Count > m_Count + 1) {
				m_Count++;
			}
		} else {
			iUAData.id = 0;
		}
		return iUAData.id;
	}
	private void createAvaterList(List<TUserAvatarListVEntity> iUADataList, List<GameObject> iUAButtonPool, List<GameObject> iUAEntryPool, Transform iParent)
	{
		// CTRL → Sc20-or-Sc24
 
		if (iUAButtonPool != null) {
			// Every pooled button is hidden first, so each counts as free for getFreeAvaterButton.
			for (int i = 0; i < iUAButtonPool.Count; i++) {
				iUAButtonPool[i].SetActive(false);
			}
		}

		TUserAvatarListVEntity m_UAD = new TUserAvatarListVEntity();
		// m_UAD starts null, so the first entry of a Recipe or Skill list always opens a tag.
		m_UAD = null;
		clearAvater(); // 台紙の保持
		for (int n = 0; n < iUADataList.Count; n++) {
			// CategoryType、SkillType or avaterEntryが切り替わった場合、次のavatersのparentに切り替える
			if (m_entryType == EntryType.Recipe || m_entryType == EntryType.Skill) {
				if (m_UAD == null) {
					m_UAD = iUADataList [n];
					createTagList (m_entryType, iUADataList[n],iUAEntryPool, iParent);
				}

				string recipe = string.Empty;
				string recipeData = string.Empty;
				switch (m_entryType) {
				case EntryType.Recipe:
					recipe = iUADataList [n].avatar_category_type;
					recipeData = m_UAD.avatar_category_type;
					break;
				case EntryType.Skill:
					recipe = iUADataList [n].skill_type;
					recipeData = m_UAD.skill_type;
					break;
				}

				// A tag opens each time the key differs from the current group's, so entries that
				// share a key must be adjacent: categories A, A, B, A produce tags A, B, A.
				if (recipe != recipeData) {
					createTagList (m_entryType, iUADataList [n], iUAEntryPool, iParent);
					m_UAD = iUADataList [n];
				}
			}

			// Button(first)
			GameObject iPrefabInstance = getFreeAvaterButton (m_entryType.ToString (), iUAButtonPool, iParent);
			// Activating the button marks it as used, so the pool search does not hand it out
			// again in this loop.
			iPrefabInstance.SetActive (true);

			// Button Controller
			AvatarButtonCtrl buttonCtrl = iPrefabInstance.GetComponent<AvatarButtonCtrl>();

			// CollectionLISTのステータス設定
			switch (iUADataList [n].avatar_no) {
			// These three avatar_no values always get lock_state_flg "1", whatever the data says.
			case "001":
			case "041":
			case "042":
				iUADataList [n].lock_state_flg = "1";
			break;
			}

			// 図鑑詳細データ
			iUADataList[n].id = setAvatarID(m_entryType.ToString(), iUADataList[n]);

			// AvaterButtonControllerに情報を渡す
			buttonCtrl.setAvaterList(iUADataList[n].id, iUADataList[n].avatar_no, iUADataList[n].avatar_name, iUADataList[n].avatar_num,
									iUADataList[n].avatar_cd, iUADataList[n].description,
									iUADataList[n].read_flg.Equals("1"), iUADataList[n].lock_state_flg.Equals("1"), iUADataList[n].favorite_flg.Equals("1"), iUADataList[n].my_avater_flg.Equals("1"));

			// TUTORIAL
			if (SceneCtrl.GetInstance()._isTutorial && n == 1) {
				var tutorial = buttonCtrl._button.GetComponent<TutorialElement>();
				if (tutorial == null) {
					tutorial = buttonCtrl._button.gameObject.AddComponent<TutorialElement>();
				}
				tutorial._tutorialCd = "TT211";
			} else {
				var tutorial = buttonCtrl._button.GetComponent<TutorialElement> ();
				if (tutorial != null) {
					Destroy (tutorial);
				}
			}

			// Tap event
			if (iUADataList [n].lock_state_flg.Equals ("1") && iUADataList [n].avatar_num >= 1) {
				buttonCtrl.setOnTappedEvent (delegate(AvatarButtonCtrl button){
					StartCoroutine ("AvatarTransition", iPrefabInstance); // avatar3Dは残り続ける
					m_sc20Collections.onClickBtnToCollectionDetail (); // Sc24
				});
				m_AvaterNum++;
			} else if (iUADataList [n].lock_state_flg.Equals ("1") && iUADataList [n].avatar_num == 0) {
				buttonCtrl.setOnTappedEvent (delegate(AvatarButtonCtrl button){
					buttonCtrl.createColPopup ();
				});
			} else if (!iUADataList [n].lock_state_flg.Equals ("1")) {
				buttonCtrl.setOnTappedEvent (delegate(AvatarButtonCtrl button){
					buttonCtrl.createColPopup ();
				});
			}
		}

		// set tag rate
		if (m_entryType == EntryType.ID) {
			m_AvaterMax = iUADataList.Count;
			m_sc20Collections.setCompletionRate (m_AvaterNum, m_AvaterMax);
		}
	}

	private GameObject getEntryTag(List<GameObject> iUAButton, Transform iParentObject)
	{
		if (iUAButton == null) {
			iUAButton = new List<GameObject>();
		}

		for (int i = 0; i < iUAButton.Count; i++) {
			// Returns the first inactive pooled tag; otherwise a new clone is placed under the
			// given parent and pooled.
			if (!iUAButton[i].activeSelf) {
				return iUAButton[i];
			}
		}

		GameObject prefabInstance = Instantiate(m_ResUAEntry) as GameObject;

		Transform parent = iParentObject;

		prefabInstance.transform.SetParent(parent, false);
		iUAButton.Add(prefabInstance);
		return prefabInstance;
	}
	private GameObject getFreeAvaterButton(string iEntryType, List<GameObject> iUAButton, Transform iParentObject)
	{
		// アバターボタンを生成
		// ボタンを複数数を作っておきStateChangeで表示・非表示を切り替えて使いまわす(avters.activeSelfで制御)
		// m_UAButtonPoolの確認
		if (iUAButton == null) {
			iUAButton = new List<GameObject>();
		}

		// プール中のクローンを見つけます
		for (int i = 0; i < iUAButton.Count; i++) {
			if (!iUAButton[i].activeSelf) {
				return iUAButton[i];
			}
		}

		// 見つからない場合新しいクローンをプールの最後に作成します
		// クローンを作る
		GameObject prefabInstance = Instantiate(m_ResUAButton) as GameObject;

		// クローンにEntryTypeを渡す
		AvatarButtonCtrl buttonCtrl = prefabInstance.GetComponent<AvatarButtonCtrl>();
		buttonCtrl.setEntryType(iEntryType);

		// クローンをparentの子要素にする
		Transform parent;
		// Reused buttons keep their existing parent; only new clones are placed, under the current
		// tag container when one exists.
		if (m_parentAvater == null) {
			parent = iParentObject;
		} else {
			parent = m_parentAvater;
		}
		prefabInstance.transform.SetParent(parent, false);

		// プールにクローンを追加
		iUAButton.Add(prefabInstance);
		// The source prefab is deactivated after cloning, so later clones start inactive, and
		// createAvaterList activates each button it takes.
		m_ResUAButton.SetActive(false);

		// クローンを返す
		return prefabInstance;
	}
	private void setScrollerPosition(float iVector)
	{
		m_parentScroller.localPosition = new Vector3 (0, iVector, 0);
	}


	private IEnumerator setID(List<TUserAvatarListVEntity> iDataList)
	{
		for (int i = 0; i < iDataList.Count; i++) {
			iDataList [i].id = i;
		}

		yield return null;
	}

	private IEnumerator AvatarTransition(GameObject gameObject)
	{
		// The clone survives scene loads under the fixed name Avatar_ICON(Clone).
		var avatarInstance = Instantiate (gameObject);
		avatarInstance.name = "Avatar_ICON(Clone)";
		DontDestroyOnLoad (avatarInstance);
		yield return null;
	}

	// GenereteListへ
	public IEnumerator loadID()
	{
		setScrollerPosition (0);

		if (m_UAButtonPool == null) {
			setEntryType(EntryType.ID);
			yield return loadAvaterList ();
		}

		yield return null;
	}
	public IEnumerator loadAvaterData(string iEntryType,List<TUserAvatarListVEntity> iUADataList,List<GameObject> iUAButtonPool, Transform iParent)
	{
		setScrollerPosition (0);
		m_UADetailDataList = null;

		// Avaterリストを作成
		if (iUADataList == null) {
			switch (iEntryType) {
			case "Recipe":
				setEntryType(EntryType.Recipe);
				// The main and detail lists are filtered by the same rule, so setAvatarID can walk
				// them in step.
				iUADataList = m_UserAvatarDataCtrl.getRecipeTypeList (m_UADataList);
				m_UADetailDataList = m_UserAvatarDataCtrl.getRecipeTypeList (m_UADetailData);
				break;

			case "Skill":
				setEntryType(EntryType.Skill);
				iUADataList = m_UserAvatarDataCtrl.getSkillList (m_UADataList);
				m_UADetailDataList = m_UserAvatarDataCtrl.getSkillList (m_UADetailData);
				break;

			case "Event":
				setEntryType(EntryType.Event);
				iUADataList = m_UserAvatarDataCtrl.getEventList (m_UADataList,"1");
				m_UADetailDataList = m_UserAvatarDataCtrl.getEventList (m_UADetailData,"1");
				break;
			}

			if (iUADataList == null || iUADataList.Count == 0) {
				Debug.LogWarning(string.Format("Has no {0}Datas",iEntryType));
				yield break;
			}

			// 図鑑詳細データ
			yield return StartCoroutine(setID(iUADataList));
			yield return StartCoroutine(setID(m_UADetailDataList));

			createAvaterList(iUADataList,iUAButtonPool,m_UAEntryPool,iParent);
			m_sc20Collections.setDataList(iEntryType, iUADataList);
		}

		yield return null;
	}
}
