/*
 * Shows the user's avatar collection in four tabs (ID, Recipe, Skill, Event), each backed by one
 * content object in m_entryObject and one toggle in m_UAToggle. onInitialize loads collection
 * data, attaches a UserAvatarCtrl to _gameObject, and loads the popup, detail and recipe-button
 * prefabs. It then opens the tab named by RecipeData.Instance.recipeType and wires the toggle
 * handlers afterwards. Each handler switches the visible content object and asks the avatar
 * controller to load that tab's data, list, button pool and parent. Tapping an entry builds a
 * detail popup that, for owned entries, loads the matching recipe buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using VALVINOR;

public class Sc20Collections : SceneBase
{
	[Space]
	public EntryType _entryType;

	/// <summary>
	/// The numeric order of these values indexes m_entryObject and m_UAToggle, so reordering them
	/// changes which object and toggle each tab uses.
	/// </summary>
	public enum EntryType{
		ID,
		Recipe,
		Skill,
		Event,
	}

	private GameObject m_ResPopup;
	private GameObject m_ResColDetail;
	private GameObject m_ResBtnRecipe;

	private CommonDGPopupCtrl m_ColDetailPopup;
	private ColDetailCtrl m_ColDetailCtrl;

	private PopupCtrl m_popupCtrl{
		get {
			return SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
		}
	}

	[Header("HeaderCtrl")]
	public bool checkFooter;

	[Header("UserAvaterCtrl")]
	[SerializeField]
	private GameObject _gameObject;
	private UserAvatarCtrl m_avaterCtrl;

	private UserAvatarDataCtrl m_avatarDataCtrl;

	[Header("No")]
	public Transform m_UAparent;

	[Header("Recipe")]
	[SerializeField]
	private List<TUserAvatarListVEntity> m_UAREDataList;
	private List<GameObject> m_UAREButtonPool;
	public Transform m_UAREparent;

	[Header("Skill")]
	[SerializeField]
	private List<TUserAvatarListVEntity> m_UASLDataList;
	private List<GameObject> m_UASLButtonPool;
	public Transform m_UASLparent;

	[Header("Event")]
	[SerializeField]
	private List<TUserAvatarListVEntity> m_UAETDataList;
	private List<GameObject> m_UAETButtonPool;
	public Transform m_UAETparent;

	[Header("Toggle")]
	public Toggle[] m_UAToggle;

	private List<MAvatarRecipeListVEntity> m_RecipeBtnList;

	[Header("Scrollerbar")]
	[SerializeField]
	private Transform m_scrollerbar;

	[Header("CompletionRate")]
	[SerializeField]
	private Text m_CRTxt;

	/// <summary>
	/// One slot per EntryType value; setGameObject indexes it by the enum's integer value.
	/// </summary>
	public GameObject[] m_entryObject = new GameObject[4];

	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();
	}

	protected override IEnumerator onInitialize(){
		m_avatarDataCtrl = UserAvatarDataCtrl.Instance;
		yield return m_avatarDataCtrl.loadCollectionAsyc();

		// Clears the three per-tab lists so each stays null until setDataList fills it.
		initDataList ();

		yield return StartCoroutine(loadAvaterDataAsync());

		var request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
		yield return request;
		m_ResPopup = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.collections._colDetail);
		yield return request;
		m_ResColDetail = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.collections._recipeButton);
		yield return request;
		m_ResBtnRecipe = request.asset as GameObject;

		// Any unrecognized or null recipeType falls back to the ID tab.
		switch (RecipeData.Instance.recipeType)
		{
		case "ID":
			m_UAToggle [0].isOn = true;
			setGameObject (EntryType.ID, true);
			yield return m_avaterCtrl.loadID ();
			break;
		case "Recipe":
			m_UAToggle [1].isOn = true;
			setGameObject (EntryType.Recipe, true);
			yield return m_avaterCtrl.loadAvaterData (EntryType.Recipe.ToString (), m_UAREDataList, m_UAREButtonPool, m_UAREparent);
			break;
		case "Skill":
			m_UAToggle [2].isOn = true;
			setGameObject (EntryType.Skill, true);
			yield return m_avaterCtrl.loadAvaterData (EntryType.Skill.ToString (), m_UASLDataList, m_UASLButtonPool, m_UASLparent);
			break;
		case "Event":
			m_UAToggle [3].isOn = true;
			setGameObject (EntryType.Event, true);
			yield return m_avaterCtrl.loadAvaterData (EntryType.Event.ToString (), m_UAETDataList, m_UAETButtonPool, m_UAETparent);
			break;
		default:
			m_UAToggle [0].isOn = true;
			setGameObject (EntryType.ID, true);
			yield return m_avaterCtrl.loadID ();
			break;
		}
		// These handlers are attached only after the initial toggle is set, so setting isOn above
		// does not run them a second time.
		m_UAToggle[0].onValueChanged.AddListener(new UnityAction<bool>(this.onClickBtnToID));
		m_UAToggle[1].onValueChanged.AddListener(new UnityAction<bool>(this.onClickBtnToRecipe));
		m_UAToggle[2].onValueChanged.AddListener(new UnityAction<bool>(this.onClickBtnToSkill));
		m_UAToggle[3].onValueChanged.AddListener(new UnityAction<bool>(this.onClickBtnToEvent));
		// Reset so the requested tab is used only once; the next entry without a new request
		// defaults to ID.
		RecipeData.Instance.recipeType = null;
		SceneCtrl.GetInstance()._sharedUI.setEnable(true);
		yield return setButtonSE ();
	}

	protected override IEnumerator onTerminate ()
	{
		return base.onTerminate ();
	}

	/// <summary>
	/// Adds a second listener to every toggle that plays its PlaySoundEffectEvent on any value
	/// change, whether the toggle turns on or off. Each lambda captures the component fetched in
	/// its own iteration.
	/// </summary>
	private IEnumerator setButtonSE(){
		for (int i = 0; i < m_UAToggle.Length; i++) {
			PlaySoundEffectEvent playSoundEffect = m_UAToggle [i].GetComponent<PlaySoundEffectEvent> ();
			m_UAToggle [i].onValueChanged.AddListener ((bool x) =>{
				playSoundEffect.play ();
			});
		}
		yield return null;
	}

	private void deletePopup(){
		m_popupCtrl.deleteList ();
	}

	private void initDataList(){
		m_UAREDataList = null;
		m_UASLDataList = null;
		m_UAETDataList = null;
	}

	/// <summary>
	/// Deactivates all content objects, then sets only the chosen one to ibool; for example, Skill
	/// activates m_entryObject[2].
	/// </summary>
	private void setGameObject(EntryType _entry, bool ibool){
		Array entries = System.Enum.GetValues(typeof(EntryType));
		for (int i = 0; i < entries.Length; i++) {
			m_entryObject [i].SetActive(false);
		}
		foreach (EntryType entry in entries){
			if (_entry == entry) {
				m_entryObject [(int)entry].SetActive (ibool);
			}
		}
	}

	/// <summary>
	/// Only one detail popup exists at a time: the previous popup is destroyed, or, if there is
	/// none, the previous detail control, before a new one is built. When ilock is true the
	/// Possession view is shown and recipe buttons are loaded for iNo; otherwise the NotPossession
	/// view is shown.
	/// </summary>
	private void createColPopup(string iNo, Sprite iImage, bool ilock){
		if(m_ColDetailPopup != null) {
			Destroy(m_ColDetailPopup.gameObject);
		} else if(m_ColDetailCtrl != null) {
			Destroy(m_ColDetailCtrl.gameObject);
		}
		m_ColDetailPopup = Instantiate (m_ResPopup).GetComponent<CommonDGPopupCtrl>();
		m_ColDetailPopup.name = "ColDetailPopup";
		m_ColDetailPopup.setPrefab (m_ResColDetail);
		var popupObject = m_ColDetailPopup.getPrefab ();
		m_ColDetailCtrl = popupObject.GetComponent<ColDetailCtrl>();

		// Registers the popup's transform with the shared popup controller, whose list deletePopup
		// clears on scene change.
		m_popupCtrl.setParent (m_ColDetailPopup.transform);

		m_ColDetailPopup.setPanel(new Vector2(-160, 800));
		m_ColDetailPopup.setMessage (new Vector2(0, -25), new Vector2(-80, -230));
		m_ColDetailPopup.open ();

		m_ColDetailPopup.setTitle ("入手方法");
		m_ColDetailPopup.setPrefabType (CommonDGPopupCtrl.PrefabType.Little);
		m_ColDetailPopup.setMessageType (PopupBase.MessageType.Simple);
		m_ColDetailPopup.setButtonType (CommonDGPopupCtrl.ButtonType.None);
		m_ColDetailPopup.setCansel (true);
		m_ColDetailPopup.setMessageTxt (false);

		if (ilock) {
			StartCoroutine (setRecipeBtn (iNo, m_ColDetailCtrl));
			m_ColDetailCtrl.setRecipiType (ColDetailCtrl.RecipiType.Possession);
			m_ColDetailCtrl.SetPossession (iNo, iImage);
		} else {
			m_ColDetailCtrl.setRecipiType (ColDetailCtrl.RecipiType.NotPossession);
		}
		m_ColDetailCtrl.open ();
		m_ColDetailPopup.setOnCanselEvent (() =>{
			m_ColDetailPopup.close();
		});
	}

	/// <summary>
	/// Parses iNo as an integer and formats it to four digits, so "12" becomes "AVT0012", then
	/// reads the recipe list from the loader's final Current value. int.Parse throws if iNo is not
	/// numeric.
	/// </summary>
	private IEnumerator setRecipeBtn(string iNo, ColDetailCtrl iColDetailCtrl){
		if(m_RecipeBtnList != null){
			m_RecipeBtnList.Clear ();
		}
		int number = int.Parse (iNo);
		string spriteTxt = string.Format("AVT{0:0000}", number);
		IEnumerator recipeListIterator = m_avaterCtrl.m_UserAvatarDataCtrl.loadBtnRecipeList(spriteTxt);
		yield return recipeListIterator;
		m_RecipeBtnList = recipeListIterator.Current as List<MAvatarRecipeListVEntity>;
		yield return m_RecipeBtnList;
		StartCoroutine(iColDetailCtrl.createButton (m_RecipeBtnList, m_ResBtnRecipe));
		yield return null;
	}

	/// <summary>
	/// The avatar controller is added and its resources loaded only once; later calls just yield a
	/// frame.
	/// </summary>
	private IEnumerator loadAvaterDataAsync(){
		if (m_avaterCtrl == null) {
			m_avaterCtrl = _gameObject.AddComponent<UserAvatarCtrl> ();
			yield return m_avaterCtrl.loadResource ();
		}
		yield return null;
	}

	/// <summary>
	/// Stores the list for the tab whose name matches iEntryType; any other name, including "ID",
	/// is ignored.
	/// </summary>
	public void setDataList(string iEntryType, List<TUserAvatarListVEntity> iUADataList){
		switch (iEntryType)
		{
        case "Recipe":
                m_UAREDataList = iUADataList;
                break;
        case "Skill":
                m_UASLDataList = iUADataList;
                break;
        case "Event":
                m_UAETDataList = iUADataList;
                break;
		}
	}

	public Transform getIDparent(){
		return m_UAparent;
	}

	public Transform getScrollerbar(){
		return m_scrollerbar;
	}

	/// <summary>
	/// Writes the owned count over the total, for example 12 and 40 give "12 / 40".
	/// </summary>
	public void setCompletionRate(int iNum, int iMax){
		m_CRTxt.text = string.Format ("{0} / {1}", iNum, iMax);
	}

	/// <summary>
	/// Returns the direct children of m_UAparent in hierarchy order.
	/// </summary>
	public List<GameObject> setChildObject(){
		int childIndex = 0;
		List<GameObject> childObject = new List<GameObject> ();
		foreach (Transform child in m_UAparent.transform) {
			childObject.Add (child.gameObject);
			childIndex++;
		}
		return childObject;
	}

	/// <summary>
	/// Overwrites each entry's id with its list position, 0 to Count - 1.
	/// </summary>
	private IEnumerator setID(List<TUserAvatarListVEntity> iDataList){
		for (int i = 0; i < iDataList.Count; i++) {
			iDataList [i].id = i;
		}
		yield return null;
	}

	/// <summary>
	/// The scene change is requested first, then the popup controller's list is cleared.
	/// </summary>
	public void onClickBtnToCollectionDetail(){
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc21CollectionDetail")._index);
		deletePopup ();
	}

	public void onClickBtnToCocking(){
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc30Cocking")._index);
		deletePopup ();
	}

	public void onClickBtnToColPopup(string iNo, Sprite iImage, bool ilock){
		createColPopup (iNo, iImage, ilock);
		m_ColDetailPopup.open ();
	}

	/// <summary>
	/// Each tab handler reacts only when its toggle turns on and at most one finger is touching, so
	/// a multi-touch change switches neither the content nor the data.
	/// </summary>
	public void onClickBtnToID(bool iIsOn){
		if (iIsOn) {
			AppCtrl.sendAnalyticsLog ("CATEGORY", "ACTION", string.Empty);

			if (Input.touchCount <= 1) {
				setGameObject (EntryType.ID, true);
				StartCoroutine (m_avaterCtrl.loadID ());
			}
		}
	}

	public void onClickBtnToRecipe(bool iIsOn){
		if (iIsOn) {
			AppCtrl.sendAnalyticsLog ("CATEGORY", "ACTION", string.Empty);

			if (Input.touchCount <= 1) {
				setGameObject (EntryType.Recipe, true);
				StartCoroutine (m_avaterCtrl.loadAvaterData (EntryType.Recipe.ToString (), m_UAREDataList, m_UAREButtonPool, m_UAREparent));
			}
		}
	}

	public void onClickBtnToSkill(bool iIsOn){
		if (iIsOn) {
			AppCtrl.sendAnalyticsLog ("CATEGORY", "ACTION", string.Empty);

			if (Input.touchCount <= 1) {
				setGameObject (EntryType.Skill, true);
				StartCoroutine (m_avaterCtrl.loadAvaterData (EntryType.Skill.ToString (), m_UASLDataList, m_UASLButtonPool, m_UASLparent));
			}
		}
	}

	public void onClickBtnToEvent(bool iIsOn){
		if (iIsOn) {
			AppCtrl.sendAnalyticsLog ("CATEGORY", "ACTION", string.Empty);

			if (Input.touchCount <= 1) {
				setGameObject (EntryType.Event, true);
				StartCoroutine (m_avaterCtrl.loadAvaterData (EntryType.Event.ToString (), m_UAETDataList, m_UAETButtonPool, m_UAETparent));
			}
		}
	}
}
