/*
 * Builds the scrolling list of recipe buttons for the Sc30Cocking screen. Buttons are grouped
 * under tag headers by area or recipe type, or left ungrouped when listing by cook count. Awake
 * caches the screen and UserRecipeDataCtrl.Instance, and loadResource must then load the button
 * and tag prefabs before any list is built. createRecipeList walks the data in order, adds a tag
 * whenever the grouping value changes, takes or instantiates a button, and fills it with the
 * recipe, ticket counts and ingredients. searchRecipeData opens the popup for the button whose
 * title matches RecipeData.Instance.recipeName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UserRecipeCtrl : MonoBehaviour {


	/// <summary>
	/// Controls grouping in createRecipeList. Its name is also sent as a string key to Sc30Cocking.
	/// </summary>
	public UserRecipeCtrl.SearchType m_searchType;

	[SerializeField]
	private List<TUserRecipeVEntity> m_URDataList;
	[SerializeField]
	private List<TUserRecipeIngredientsVEntity> m_URISDataList;
	private List<GameObject> m_URButtonPool;
	private List<GameObject> m_UREntryPool;
	private GameObject m_ResURButton;
	private GameObject m_ResUREntry;

	/// <summary>
	/// Counts of the two tickets. setTicket overwrites them for every recipe built.
	/// </summary>
	[Header("Ticket")]
	private int m_ticketA;
	private int m_ticketS;

	/// <summary>
	/// Holds only buttons created while the type is RecipeArea. searchRecipeData searches this list
	/// alone, and loadRecipeList replaces it with an empty list.
	/// </summary>
	[Header("Demo")]
	[SerializeField]
	private List<GameObject> m_URButtonList;

	private Sc30Cocking m_sc30Cocking;

	private Transform m_parentTag;
	private Transform m_parentRecipe;
	private Transform m_parentScroller;

	public UserRecipeDataCtrl m_userRecipeDataCtrl;

	[Header("RecipeComleation")]
	private int recipe_Num;
	private int recipe_Max;

	/// <summary>
	/// Member names are sent to Sc30Cocking and matched as strings in loadRecipeData, so renaming a
	/// member changes those keys.
	/// </summary>
	public enum SearchType{
		RecipeArea,
		Recipe,
		RecipeNum
	}

	/// <summary>
	/// Needs an Sc30Cocking in the scene when this wakes. m_parentTag becomes the list parent in
	/// loadRecipeList.
	/// </summary>
	void Awake(){
		m_sc30Cocking = FindObjectOfType<Sc30Cocking>();
		m_parentTag = m_sc30Cocking.setAreaParent();
		m_parentScroller = m_sc30Cocking.getScroller();
		m_userRecipeDataCtrl = UserRecipeDataCtrl.Instance;
	}

	public IEnumerator loadResource(){

		ResourceRequest request = Resources.LoadAsync<GameObject> (ResourcePath.popupElement._userRecipeButton);
		yield return request; 
		m_ResURButton = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject> (ResourcePath.cocking._tagRE);
		yield return request; 
		m_ResUREntry = request.asset as GameObject;

		// Cleared so that loadRecipeList starts from a freshly fetched area list.
		m_URDataList = null;
		m_URISDataList = null;

		yield return StartCoroutine(loadRecipeList ());
	}

	public void clearRecipeParent(){
		m_parentRecipe = null;
	}

	public IEnumerator loadRecipeList(){

		if (m_URDataList != null) {
			m_URDataList.Clear ();
		}
		m_URButtonList = new List<GameObject> ();

		m_URDataList = m_userRecipeDataCtrl.getRecipeAreaList();

		recipe_Num = m_URDataList.Count;
		recipe_Max = m_userRecipeDataCtrl.getRecipeNum();

		if (m_URDataList == null || m_URDataList.Count == 0) {
			Debug.LogWarning ("Has no AreaDatas.");
		} 

		// Builds under m_parentTag using whatever m_searchType is currently set.
		createRecipeList (m_URDataList, m_URISDataList, m_URButtonPool, m_UREntryPool, m_parentTag);
		m_sc30Cocking.setREDataList (m_searchType.ToString(), m_URDataList);

		m_sc30Cocking.setCompletionRate(recipe_Num, recipe_Max);
		m_sc30Cocking.activeCompletionRate ();
		yield return null;
	}

	private void setSearchType(UserRecipeCtrl.SearchType iSearchType){
		m_searchType = iSearchType;
	}

	/**
	 * @param iSearchType is {0 = recipeArea, 1 = recipeType, 2 = cook numbers}
	 */
	private void createTagList(UserRecipeCtrl.SearchType iSearchType, TUserRecipeVEntity iURDataList, List<GameObject> iUREntryPool, Transform iParent){

		// Takes a free tag and labels it with the area name or the recipe-type name; RecipeNum
		// gets no label. The transform it returns becomes the parent for the buttons that follow.
		GameObject aUREntry = getEntryTag (iUREntryPool, iParent);
		TagViewCtrl aComponent = aUREntry.GetComponent<TagViewCtrl> ();

		switch (iSearchType) {
		case UserRecipeCtrl.SearchType.RecipeArea:
			aComponent.setTag(m_userRecipeDataCtrl.getAreaName(iURDataList.area_id));
			break;
		case UserRecipeCtrl.SearchType.Recipe:
			aComponent.setTag (m_userRecipeDataCtrl.getRecipeTypeName (iURDataList.recipe_type));
			break;
		}

		m_parentRecipe = aComponent.setParent ();
	}

	/// <summary>
	/// Sets the scroller's local y, with x and z set to zero.
	/// </summary>
	private void setScrollerPosition(float iVector){
		m_parentScroller.localPosition = new Vector3(0, iVector, 0);
	}

	/// <summary>
	/// With one item, its code decides which counter is filled. With two items, the first goes to
	/// m_ticketA and the second to m_ticketS by position, not by code. Any other count leaves both
	/// counters unchanged.
	/// </summary>
	private void setTicket(List<TUserItemVEntity> iTicketList){
		if(iTicketList != null){
			if (iTicketList.Count == 1) {
				if (iTicketList [0].item_cd == "TK001") {
					m_ticketA = iTicketList [0].item_num;
				} else if (iTicketList [0].item_cd == "TK002") {
					m_ticketS = iTicketList [0].item_num;
				}
			} else if (iTicketList.Count == 2) {
				m_ticketA = iTicketList [0].item_num;
				m_ticketS = iTicketList [1].item_num;
			}
		}
	}

	/**
	 * 料理リストの作成.
	 * @param iUREntryPool is 料理表示用tagリスト.
	 * @param iURButtonPool is 料理リスト.
	 * @param iParent is Scrollerの親.
	 */
	private void createRecipeList(List<TUserRecipeVEntity> iURDataList, List<TUserRecipeIngredientsVEntity> iURISDataList, List<GameObject> iURButtonPool, List<GameObject> iUREntryPool, Transform iParent){

		// Hides every pooled button so getFreeAvaterButton can hand them out again.
		if(iURButtonPool != null){
			for (int i = 0; i < iURButtonPool.Count; i++) {
				iURButtonPool [i].SetActive (false);
			}
		}

		TUserRecipeVEntity tmpData = new TUserRecipeVEntity();
		// tmpData holds the first entry of the current group; null means no tag has been made yet.
		tmpData = null;
		clearRecipeParent ();
		for (int i = 0; i < iURDataList.Count; i++) {
			
			// RecipeNum skips grouping. m_parentRecipe was just cleared, so its buttons go
			// straight under iParent with no tags.
			if(m_searchType != UserRecipeCtrl.SearchType.RecipeNum){
				if (tmpData == null) {
					tmpData = iURDataList [i];
					createTagList (m_searchType, iURDataList [i], iUREntryPool, iParent);//search_type, data, entry, parent objct
				}

				// Grouping assumes the list is sorted by the grouping value. For example, area ids
				// 1,1,2,1 give three tags, and the final 1 gets a second tag of its own.
				int recipeNumber = 0;
				int tmpDataNumber = 0;
				switch(m_searchType){
				case UserRecipeCtrl.SearchType.RecipeArea:
					recipeNumber = iURDataList [i].area_id;
					tmpDataNumber = tmpData.area_id;
					break;
				case UserRecipeCtrl.SearchType.Recipe:
					// recipe_type is a string parsed as an integer, so a non-numeric value throws
					// here.
					recipeNumber = int.Parse(iURDataList [i].recipe_type);
					tmpDataNumber = int.Parse(tmpData.recipe_type);
					break;
				}
				if(recipeNumber != tmpDataNumber){
					createTagList (m_searchType, iURDataList [i], iUREntryPool, iParent);//search_type, data, entry, parent objct
					tmpData = iURDataList [i];
				}
			}

			// New buttons are parented to the transform of the current tag, or to iParent when
			// there is no tag.
			GameObject avatarButtonPrefab = getFreeAvaterButton (iURButtonPool, iParent);
			avatarButtonPrefab.SetActive (true);
			REButtonCtrl buttonCtrl = avatarButtonPrefab.GetComponent<REButtonCtrl>();

			// Ticket and ingredient data are fetched again for every recipe in the loop.
			List<TUserItemVEntity> ticketList = m_sc30Cocking.getTicket();
			iURISDataList = m_userRecipeDataCtrl.getRecipeIngredientsList (iURDataList [i].recipe_cd);

			// Ingredient lists are sent to Sc30Cocking only for the Recipe and RecipeNum types.
			if(m_searchType != UserRecipeCtrl.SearchType.RecipeArea){
				m_sc30Cocking.setREMLDataList (m_searchType.ToString(), iURISDataList);
			}

			setTicket(ticketList);
			buttonCtrl.setRecipeList (iURDataList[i].recipe_cd, iURDataList [i].recipe_name, 
				iURDataList[i].avatar_cd, iURDataList[i].possess_flg, iURDataList[i].coock_num,
				m_ticketA, m_ticketS);

			// j is passed as the ingredient slot index on the button.
			for (int j = 0; j < iURISDataList.Count; j++) {
				buttonCtrl.setRecipeIngredientslList (j, iURISDataList [j].ingredient_cd, 
					iURISDataList [j].ingredient_num, iURISDataList[j].possess_num, iURISDataList [j].lack_flg);
			}

			// Popup表示.
			buttonCtrl.setOnTappedEvent((REButtonCtrl button)=>{
				// Each lambda captures this iteration's buttonCtrl and ignores its button
				// argument.
				buttonCtrl.createRIDetailPopup();
			});
		}
	}
	/**
	 * 空のTagGameObjectを探し、なければ生成する.
	 */
	private GameObject getEntryTag(List<GameObject> iURButton, Transform iParentObject){

		if (iURButton == null) {
			iURButton = new List<GameObject> ();
		}
		// Returns the first inactive pooled tag. Otherwise it instantiates the tag prefab under
		// iParentObject, without keeping world position, and adds it to the pool.
		for (int i = 0; i < iURButton.Count; i++) {
			if (!iURButton [i].activeSelf) {
				return iURButton[i];
			}
		}

		// m_ResUREntry must already have been loaded by loadResource.
		GameObject g = Instantiate (m_ResUREntry as GameObject);
		Transform parentObject = iParentObject;

		g.transform.SetParent (parentObject, false);
		iURButton.Add(g);
		return g;
	}

	/**
	 * 空のAvatarButtonを探し、なければ生成する.
	 */
	private GameObject getFreeAvaterButton(List<GameObject> iURButton, Transform iParentObject){

		if (iURButton == null) {
			iURButton = new List<GameObject> ();
		}
		for (int i = 0; i < iURButton.Count; i++) {
			if (!iURButton [i].activeSelf) {
				return iURButton[i];
			}
		}

		GameObject g = Instantiate (m_ResURButton as GameObject);
		Transform parentObject;
		if (m_parentRecipe == null) {
			parentObject = iParentObject;
		} else {
			parentObject = m_parentRecipe;
		}

		g.transform.SetParent (parentObject, false);
		iURButton.Add(g);

		// Only newly instantiated buttons are recorded for searchRecipeData, and only while the
		// type is RecipeArea.
		if (m_searchType == SearchType.RecipeArea) {
			m_URButtonList.Add (g);
		}

		// Deactivates the loaded prefab itself after the copy is made, so later copies start
		// inactive until the caller activates them.
		m_ResURButton.SetActive (false);
		return g;
	}


	/// <summary>
	/// For each matching title it waits 0.1 seconds, clears the stored name, then opens that
	/// button's detail popup.
	/// </summary>
	public IEnumerator searchRecipeData(){

		Debug.Log ("searchRecipeData");

		for (int i = 0; i < m_URButtonList.Count; i++) {
			
			REButtonCtrl _script = m_URButtonList [i].GetComponent<REButtonCtrl> ();
			string recipeName = _script.getTitleTxt ();
			if (RecipeData.Instance.recipeName == recipeName) {
				
				yield return new WaitForSeconds(0.1f);
				RecipeData.Instance.recipeName = string.Empty;
				_script.createRIDetailPopup ();
			}
		}
	}

	public IEnumerator loadRecipeAreaData(){
		setScrollerPosition(0.0f);
		yield return null;
	}

	/// <summary>
	/// Builds a list only when iURDataList is null; the string picks the search type and the data
	/// source. Any other string leaves the list null, which logs a warning and stops, and a
	/// non-null list only resets the scroller.
	/// </summary>
	public IEnumerator loadRecipeData(string iSearchType, List<TUserRecipeVEntity> iURDataList, List<TUserRecipeIngredientsVEntity> iURISDataList, List<GameObject> iURButtonPool, Transform iParent){

		setScrollerPosition(0.0f);
		if (iURDataList == null) {
			switch (iSearchType) {
			case "Recipe":
				setSearchType(UserRecipeCtrl.SearchType.Recipe);
				iURDataList = m_userRecipeDataCtrl.getRecipeTypeList();
				break;
			case "RecipeNum":
				setSearchType(UserRecipeCtrl.SearchType.RecipeNum);
				iURDataList = m_userRecipeDataCtrl.getCookNumList();
				break;
			}

			if (iURDataList == null || iURDataList.Count == 0) {
				Debug.LogWarning (string.Format("Has no {0}Datas.", iSearchType));
				yield break;
			}
			 
			createRecipeList (iURDataList, iURISDataList, iURButtonPool, m_UREntryPool, iParent);
			m_sc30Cocking.setREDataList (m_searchType.ToString(), iURDataList);
		}
		yield return null;
	}
}
