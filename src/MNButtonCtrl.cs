using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using System.IO;
using AssetBundles;


//=============================
///	ミッションボタン
///		実装内容：表示
//=============================
public class MNButtonCtrl : MonoBehaviour{

	//=============================
	///
	///  Enum
	///
	//=============================
	//遷移パス
	public enum EntryType
	{
		Avatar,
		Score,
		Play,
		Other
	}
	//アイテムの種類
	public enum ItemType
	{
		None,
		Boosts,
		Ingredients,
		Ticket
	}

	//ボタン押下時の処理
	public delegate void OnTapped(MNButtonCtrl iButton);

	//遷移
	[Space]public EntryType	m_entryType;
	public ItemType			m_itemType;

	Sc07Mission				m_sc07Mission;
	
	[SerializeField] private Text m_labelTxt;
	[SerializeField] private Text m_MessageTxt;

	[SerializeField] private string		m_ItemName;
	[Header("Item")]
	[SerializeField] private GameObject	m_ItemObject;
	[SerializeField] private Image		m_ItemImg;
	[SerializeField] private Text		m_ItemCount;
	[Header("Coin")]
	[SerializeField] private GameObject	m_CoinObject;
	[SerializeField] private Image		m_CoinImg;
	[SerializeField] private Text		m_CoinCount;

	[Header("Slider")]
	[SerializeField] private Slider		m_Slider;
	[SerializeField] private GameObject	m_FillObject;
	[SerializeField] private Text		m_MNTxt;
	[Header("Get")]
	[SerializeField] private GameObject m_NewObject;
	[SerializeField] private GameObject m_GetObject;

	[Header("Button")]
	[SerializeField] private Button		m_Button;

	//=============================
	///	初期化
	//=============================
	private void Awake()
	{
		if (m_sc07Mission == null) {
			m_sc07Mission = FindObjectOfType<Sc07Mission> ();
		}
	}

	//=============================
	///
	///	画像を設定するタイプ
	///
	//=============================
	private IEnumerator setSprite(string iPath, string spriteName){

		string iSpriteName = string.Empty;
		// Only codes starting with "IGD" get the "_S" suffix, so ingredient code X loads the asset
		// "X_S".
		if(spriteName.StartsWith("IGD"))  // 食材のときだけ_Sをつける
        {
			iSpriteName = spriteName + "_S";
		}
		else
        {
			iSpriteName = spriteName;
        }
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(iPath, iSpriteName));

		yield return request;

		Sprite iSprite = request.GetAsset<Sprite>();
		// Yielding a non-yield object only waits one frame; the sprite is already loaded by this
		// point.
		yield return iSprite;
		RectTransform aRect = m_ItemImg.rectTransform;
		m_ItemImg.sprite = iSprite;
		ImageSizeFitter.Fit(m_ItemImg, aRect.sizeDelta.x, aRect.sizeDelta.y);
	}

	private IEnumerator setPresentItem(string spriteName)
	{
		var request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.home.PresentImagesRoot, spriteName));
		yield return request;

		Sprite aSprite = (Sprite)request.asset;
		RectTransform aRect = m_ItemImg.rectTransform;
		m_ItemImg.sprite = aSprite;
		ImageSizeFitter.Fit(m_ItemImg, aRect.sizeDelta.x, aRect.sizeDelta.y);
	}




	//=============================
	///
	///  アイテムのタイプを設定
	///
	//=============================
	private void setItemType(ItemType iItemType){
		m_itemType = iItemType;
	}
	/// <summary>
	/// エントリータイプの設定
	/// </summary>
	/// <param name="iEntryType">I entry type.</param>
	public void setEntryType(string iEntryType){
		// Enum.Parse throws unless the string exactly matches an EntryType name such as "Avatar"
		// or "Score".
		m_entryType = (EntryType)System.Enum.Parse( typeof(EntryType), iEntryType );
	}

	//=============================
	///	
	///	表示する内容設定
	///
	//=============================
	public void setMissionList(string	iTitle, 
									   string	iMessage,
									   int		iNum, 
									   int		iUser,
									   string	iFlg, 
									   string	iMNCD,
									   string	iMNName,
									   int		iMNNum)
	{
		m_labelTxt.text 	= iTitle;
		m_MessageTxt.text 	= iMessage;

		// Only "COIN" shows the coin block; every other code uses the item block. Neither block is
		// hidden here, so a reused button can end up with both visible.
		if(iMNCD == "COIN"){
			m_CoinObject.SetActive(true);
			m_CoinCount.text = iMNNum.ToString();
		}else{
			m_ItemObject.SetActive(true);
			m_ItemCount.text = iMNNum.ToString();
		}
		m_ItemName = iMNName;

		// Loading the icon starts a coroutine, so m_ItemImg.sprite stays unset for a frame or more
		// after this call.
		SetMission(iMNCD);
		setFlg (iFlg);
		// For example, user 3 of 10 shows "3 / 10".
		m_MNTxt.text = string.Format ("{0} / {1}", iUser, iNum);
		// The progress bar is clamped to the goal, but the text above still shows the raw numbers.
		setSlider (iUser, iNum);
	}
	//=============================
	///	表示する内容設定
	/// <summary>
	/// Messageが10文字を超えたら改行する
	/// </summary>
	//=============================
	void setMessage(string iMessage, bool ibool){
		if(ibool){
			// The message is split once at 10 characters, so a 25-character message becomes 10
			// characters, a line break, then 15 characters.
			if (10 < iMessage.Length) {
				string registText		= iMessage.Substring (0, 10);
				string addRegistText	= iMessage.Substring (10);
				m_MessageTxt.text 		= string.Format("{0}\n{1}",registText, addRegistText);
			} else {
				m_MessageTxt.text 		= iMessage;
			}
		}else{
			m_MessageTxt.text 			= iMessage;
		}
	}

	/// <summary>
	/// 1: New表記 取得できます
	/// 2: New表記 
	/// 3: 取得済み、Button Interactable false
	/// </summary>
	/// <param name="iFlg">受け取りフラグ</param>
	void setFlg(string iFlg){
		switch (iFlg) {
		case "1"://新着
		case "2"://新着
			// Flag "1" shows the new marker, flag "2" hides it, and any other value leaves both
			// markers unchanged.
			setNewObject (iFlg.Equals("1"));
			break;
		case "3":
			// This turns off the Button component, so the button gets no clicks, but Interactable
			// and its visual state stay the same.
			setButton (false);
			setGetObject (iFlg.Equals("3"));
			break;
		default:
			break;
		}
	}
	void setSlider(int iUser, int iNum){
		m_Slider.maxValue 	= iNum;
		m_Slider.value 		= iUser;
		// If progress is over the goal, the bar is pinned full; if progress is zero, the fill
		// graphic is hidden. A reused button never turns the fill back on here.
		if(m_Slider.value > m_Slider.maxValue){
			m_Slider.value 	= m_Slider.maxValue;
		}else if(m_Slider.value == 0){
			m_FillObject.SetActive(false);
		}
	}
	void setGetObject(bool ibool){
		m_GetObject.SetActive(ibool);
	}
	void setNewObject(bool ibool){
		m_NewObject.SetActive(ibool);
	}
	void setButton(bool ibool){
		m_Button.enabled = ibool;
	}
	//=============================
	///	ミッションコードを識別
	///
	/// For Avatar
	///		<AVT>	
	///     InComing avatarCD    {AVT99999}
	///     InComing avatarTitle {ミッション報酬}
	///		InComing avatarText	 {avatarName}
	///		InComing avatarNum   {int}
	///		InComing avatarUser  {int}
	///     InComing avatarFlag  {1 = 受け取り可能 : 2 = 受取済み}
	///		InComing avatarMNCD  {COIN}
	///		InComing avatarMNNum {int}
	///
	/// For Score
	///     InComing Title       {ミッション報酬}
	///     InComing MissionName {ゲームクリア}
	///     InComing Value       {int}
	///     InComing User        {int}
	///     InComing Flag        {1 = 受け取り可能 : 2 = 受取済み}
	///     InComing ItemCD      {COIN : BST : IGD : TK}
	///     InComing ItemName    {boost}
	///     InComing Itemvalue   {int}
	///
	/// For Play
	///     InComing Title       {ミッション報酬}
	///     InComing MissionName {課金ガチャプレイ回数}
	///     InComing Value       {int}
	///     InComing User        {int}
	///     InComing Flag        {1 = 受け取り可能 : 2 = 受取済み}
	///     InComing ItemCD      {COIN : BST : IGD : TK}
	///     InComing ItemName    {boost}
	///     InComing Itemvalue   {int}
	///
	/// For Other
	///     InComing Title       {ミッション報酬}
	///     InComing MissionName {アバター収集数（URアバター除く）}
	///     InComing Value       {int}
	///     InComing User        {int}
	///     InComing Flag        {1 = 受け取り可能 : 2 = 受取済み}
	///     InComing ItemCD      {COIN : BST : IGD : TK}
	///     InComing ItemName    {boost}
	///     InComing Itemvalue   {int}
	///
	/// <param name="iCD">I cd.</param>
	//=============================
	private void SetMission(string iCD)
	{
		// "MONEY0" and "MONEY" both show the gold egg icon, and "ACTPT" shows soy sauce; all other
		// codes go to setItem.
		switch (iCD) {
		case "MONEY0" :
			StartCoroutine (setPresentItem ("GoldEgg_M"));
            break;
		case "MONEY" :
			StartCoroutine (setPresentItem ("GoldEgg_M"));
			break;
		case "ACTPT":
			StartCoroutine(setPresentItem("PresentIcon_SoySauce"));
			break;
		default:
			setItem (iCD);
			break;
		}
	}

	/// <summary>
	/// ミッションコードをもとに画像を設定
	/// <para>
	/// ・AVT アバター
	/// </para>
	/// <para>
	/// ・BST boosts
	/// </para>
	/// </summary>
	/// <param name="iCD">I cd.</param>
	private void setItem(string iCD){
		//	アバター
		if (iCD.StartsWith("AVT")) {
			// The AVT and RCP checks are separate from the BST, IGD and TK chain below, so a code
			// only matches one prefix when the prefixes don't overlap. m_itemType is only set for
			// BST, IGD and TK.
			StartCoroutine (setSprite(ResourcePath.avatar._avatarImagesRoot, iCD));
		}else if(iCD.StartsWith("RCP")){
			StartCoroutine (setPresentItem("Recipe"));
		}
		//	ブースト
		if (iCD.StartsWith ("BST")) {
			setItemType (ItemType.Boosts);
			StartCoroutine (setSprite(ResourcePath.commonTexture._boostsRoot, iCD));
		//	食材
		} else if (iCD.StartsWith ("IGD")) {
			setItemType (ItemType.Ingredients);
			StartCoroutine (setSprite(ResourcePath.commonTexture._ingredientsRoot, iCD));
		//	プレチケ
		} else if (iCD.StartsWith ("TK")) {
			setItemType (ItemType.Ticket);
			StartCoroutine (setSprite(ResourcePath.commonTexture._ticketsRoot, iCD));

		}
	}
	//=============================
	///	存在するボタンはイベントを登録する
	///	登録がなければできない
	///		これがあることでデリゲートになった
	///
	/// 	pushEvent登録
	//=============================
	public void setOnTappedEvent(OnTapped iAction){
        Button	aButton 	= this.m_Button;
		// Old listeners are cleared first so a pooled button never triggers the handler from its
		// previous mission.
		aButton.onClick.RemoveAllListeners();
		aButton.onClick.AddListener(() => {
			if(iAction != null) iAction(this);
		});
	}



	//=============================
	///	詳細ポップアップ表示
	///		Button
	//=============================
	public void createMNDetailPopup(){
		// This passes the item count and the item image sprite as they are when tapped; if the
		// icon has not loaded yet, the sprite is null.
		m_sc07Mission.onClickBtnToMNDetailPopup(m_ItemName, m_ItemCount.text, m_ItemImg.sprite);
	}
	public void createMNDetailCoinPopup(){
		m_sc07Mission.onClickBtnToMNDetailPopup(m_ItemName, m_CoinCount.text, m_CoinImg.sprite);
	}


}
