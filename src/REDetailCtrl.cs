/*
 * Fills and configures a recipe detail popup that shows either a start panel or a lack panel;
 * setObjectType picks the panel and open applies it. setRecipe fills the finished recipe, and
 * setRecipeIngredients fills the ingredient rows, adding each shortfall to a running lack total
 * that getREISLack returns. Each setOn…Event method goes through setButtonEvent, which replaces
 * the button's listeners and, when _disableOnButtonClicked is set, also closes the
 * CommonDGPopupCtrl found in Awake. setTicket and setChefButton decide which chef and ticket
 * buttons are visible and clickable.
 */
using AssetBundles;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class REDetailCtrl : MonoBehaviour {

	public enum ObjectType 
	{
		Start,
		Lack,
	}

	public ObjectType _objectType;
	private CommonDGPopupCtrl _CommonDGPopupCtrl;

	[Header("Recipe")]
	[SerializeField] private Image 		m_REImg = null;
	[SerializeField] private Text 		m_RECnt = null;
	[SerializeField] private int     	m_REISLack= 0;


	[Header("Start")]
	public GameObject 					  _StartObject;

	[Header("Lack")]
	public GameObject 					  _LackObject;
	public Button 						  _btnAreaRIMT;
	public Button                         _btngudeG;
	public Text         				  _txtgudeG;

	[Space]
	public bool							  _disableOnButtonClicked = true;

	[Header("RecipeIngredients")]
	[SerializeField] private REDetailIngredientCtrl[] m_REDetailIngredients = new REDetailIngredientCtrl[4];

	public GameObject[]                   _imgChef = new GameObject[2];
	public Button[] 					  _btnChef = new Button[3];
	public Text[] 					      _txtChef = new Text[2];
	public Button[] 					  _btnTicket = new Button[2];
    
	/// <summary>
	/// setTicket always shows _btnChef[0]; _btnChef[1], _btnChef[2] and the two ticket buttons are
	/// shown or hidden according to the ticket counts.
	/// </summary>
	private UnityEvent m_OngudeChefClideked   
	{
		get{ return _btnChef[0].onClick;}
	}
    
	private UnityEvent m_OnChefClideked
	{
		get{ return  _btnChef[1].onClick;}
	}
    
	private UnityEvent m_OnTopChefClideked
	{
		get{ return _btnChef[2].onClick;}
	}
    
	private UnityEvent m_OnTicketAClideked
	{
		get{ return _btnTicket[0].onClick;}
	}
    
	private UnityEvent m_OnTicketSClideked
	{
		get{ return _btnTicket[1].onClick;}
	}
    
	private UnityEvent m_OnAreaRIMTClideked
	{
		get{ return _btnAreaRIMT.onClick;}
	}

	private UnityEvent m_OngudeGClideked
	{
		get{ return _btngudeG.onClick;}
	}

	#region send setText Function
    
	public void setChefButtonText(string iText)
	{
		_txtChef[0].text = iText;
	}
    
	public void setTopChefButtonText(string iText)
	{
		_txtChef[1].text = iText;
	}

	public void setgudeGButtonText(string iText)
	{
		_txtgudeG.text = iText;
	}

	#endregion

	#region send setEvent Function

	public void setOngudeChefEvent(UnityAction iAction)
	{
		setButtonEvent( m_OngudeChefClideked, iAction);
	}

	public void setOnChefEvent(UnityAction iAction)
	{
		setButtonEvent( m_OnChefClideked, iAction);
	}
    
	public void setOnTopChefEvent(UnityAction iAction)
	{
		setButtonEvent( m_OnTopChefClideked, iAction);
	}

	public void setOnTicketAEvent(UnityAction iAction)
	{
		setButtonEvent( m_OnTicketAClideked, iAction);
	}

	public void setOnTicketSEvent(UnityAction iAction)
	{
		setButtonEvent( m_OnTicketSClideked, iAction);
	}
    
	public void setOnAreaRIMTEvent(UnityAction iAction)
	{
		setButtonEvent( m_OnAreaRIMTClideked, iAction);
	}
    
	public void setgudeGEvent(UnityAction iAction)
	{
		setButtonEvent( m_OngudeGClideked, iAction);
	}

	#endregion

    	
	private void Awake() {
		_CommonDGPopupCtrl = FindObjectOfType<CommonDGPopupCtrl>();
	}

	/// <summary>
	/// 出来上がった時のリスト
	/// </summary>
	public void setRecipe(Sprite iImage, int iCount)
	{
		// To invalid with number
		if( iCount == 0 )
		{
			m_REImg.color = Color.black;
		}
		m_REImg.sprite = iImage;
		m_RECnt.text = string.Format("{0}",iCount);
	}
    
	public void setRecipeIngredients(Image[] iImage, int[] iCount, int[] iUser)
	{
		// The loop runs over iImage's length rather than the four rows, so more than four images
		// throws and fewer leaves the later rows as they were; a row whose image has no sprite is
		// hidden.
		for(int i = 0; i < iImage.Length; i++)
		{
			m_REDetailIngredients[i].gameObject.SetActive(iImage[i].sprite != null);

			if(iImage[i].sprite != null){

				Color iColor;

				// A row is lacking when owned is below required: owned 2 of 5 adds 3 to the lack
				// total and uses pink, while owned 5 of 5 uses yellow.
				if ( iUser[i] < iCount[i] ) {
					setREISLack(iUser[i],iCount[i]);

					iColor = new Color(1f, 0.6f,0.6f);
				}
				else
				{
					iColor = new Color(1f, 0.9f, 0.5f);
				}

				m_REDetailIngredients[i].setRecipeIngredients(iImage[i].sprite,iCount[i],iUser[i],iColor);
			}
		}
	}

	private void setREISLack(int iUser,int iCount)
	{
		// Adds to whatever total earlier calls left rather than replacing it.
		m_REISLack += iCount - iUser; 
	}

	public int getREISLack()
	{
		return m_REISLack; 
	}

	/** Cocking Button choice! */
	public void setChefButton( string iCockingType ){
		
		switch ( iCockingType  ) {
			
		// "CR" shows chef image 0 and disables button 1's component, which stops clicks while the
		// button stays visible; "CSR" does the same with image 1 and button 2; any other string
		// changes nothing.
		case "CR":
			_imgChef[0].SetActive(true);
			_btnChef[1].enabled = false;
			break;
			
		case "CSR":
			_imgChef[1].SetActive(true);
			_btnChef[2].enabled = false;
			break;
		}
	}

		

	public void setObjectType( ObjectType iObjectType ) {
		_objectType = iObjectType;
	}
	
	public void open() {
		// After this, exactly one of the two panels is active, matching _objectType.
		_StartObject.SetActive( _objectType == ObjectType.Start );
		_LackObject.SetActive( _objectType == ObjectType.Lack );
		
	}

	/// <summary>
	/// ポップアップのボタンイベントにデフォルトのボタンイベントを追加
	/// </summary>
	private void setButtonEvent(UnityEvent iEvent, UnityAction iAction)
	{
		// Listeners run in the order they were added, so the caller's action fires before the
		// popup's close.
		iEvent.RemoveAllListeners();
		
		if (iAction != null)
		{
			iEvent.AddListener(iAction);
		}
		
		if (_disableOnButtonClicked)
		{
			iEvent.AddListener(_CommonDGPopupCtrl.close);
		}
	}


	public void setTicket( int iTicketA, int iTicketS )
	{
		// Hides every chef and ticket button first so nothing from an earlier call stays visible,
		// then always shows chef button 0.
		for (int i = 0; i < _btnChef.Length; i++) {
			_btnChef[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < _btnTicket.Length; i++) {
			_btnTicket[i].gameObject.SetActive(false);
		}

		_btnChef[0].gameObject.SetActive(true);

		// Worked cases: A=2 with S=3 shows both tickets; A=0 with S=1 shows chef button 1 and
		// ticket S; A=1 with S=0 shows ticket A and chef button 2; both zero, or any negative
		// count, shows chef buttons 1 and 2.
		if (iTicketA > 0 && iTicketS > 0 ) {
			_btnTicket[0].gameObject.SetActive(true);
			_btnTicket[1].gameObject.SetActive(true);   

		} else if ( iTicketA == 0 && iTicketS >= 1 ) {
			_btnChef[1].gameObject.SetActive(true);
			_btnTicket[1].gameObject.SetActive(true);

		} else if ( iTicketA >= 1 && iTicketS == 0 ) {
			_btnTicket[0].gameObject.SetActive(true);
			_btnChef[2].gameObject.SetActive(true);

		} else {
			_btnChef[1].gameObject.SetActive(true);
			_btnChef[2].gameObject.SetActive(true);
		}
	}


}
