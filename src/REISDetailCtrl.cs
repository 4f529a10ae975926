/*
 * Drives a detail popup whose content depends on a panel type (area list, gudeG view or movie) and
 * a gudeGType; both are set beforehand and applied by open. setRecipeArea is a coroutine that
 * builds the area list from UserRecipeDataCtrl's cook list, making one ingredient button per run
 * of equal codes and one text row per entry. setButtonEvent wires the chef and ticket buttons,
 * replacing their listeners and optionally closing the CommonDGPopupCtrl found in Awake. setTicket
 * and setChefButton decide which of those buttons show or respond.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class REISDetailCtrl : MonoBehaviour {

	public enum PanelType 
	{
		AreaView,
		gudeG,
		Move,
	}

	public enum gudeGType 
	{
		None,
		gudeG,
		Lack,
	}

	public PanelType _panelType;
	public gudeGType _gudeGType;
	private CommonDGPopupCtrl _CommonDGPopupCtrl;
	private UserRecipeDataCtrl _userRecipeDataCtrl;

	[Header("AreaViwe")]
	public GameObject				_areaView  = null;
	public Transform				_parentAreaView = null;
	/// <summary>
	/// setRecipeArea adds one element to _REISBtn and one to _REISTxt for every cook-list entry, so
	/// both lists grow in step.
	/// </summary>
	public List<GameObject>			_REISBtn = null;
	public List<Text> 				_REISTxt = null;

	[Header("gudeG")]
	public GameObject				_gudeGView  = null;
	public GameObject				_gudeG  = null;
	public GameObject				_gudeGLack  = null;
	public Text						_txtgudeG  = null;
	public Text						_txtgudeGLack  = null;

	[Header("Movie")]
	public GameObject				_movieView  = null;

	[Header("Start")]
	public GameObject 				_StartObject = null;
	public GameObject[]				_imgChef = new GameObject[2];
	public Button[]					_btnChef = new Button[3];
	public Text[] 					_txtChef = new Text[2];
	public Button[]					_btnTicket = new Button[2];
	public bool							_disableOnButtonClicked = true;

	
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
	#region send setText Function
    
	public void setChefButtonText(string iText)
	{
		_txtChef[0].text = iText;
	}
    
	public void setTopChefButtonText(string iText)
	{
		_txtChef[1].text = iText;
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
	#endregion

	public void setPanelType(PanelType iPanelType)
	{
		_panelType = iPanelType;
	}
	public void setGudeGType(gudeGType igudeGType)
	{
		_gudeGType = igudeGType;
	}

	public PanelType getPanelType()
	{
		return _panelType;
	}
	public gudeGType getGudeGType()
	{
		return _gudeGType;
	}

	public void setgudeGText(string iText)
	{
		_txtgudeG.text = iText;
	}
	public void setgudeGLackText(string iText)
	{
		_txtgudeGLack.text = iText;
	}


	private void Awake()
	{
		_CommonDGPopupCtrl = FindObjectOfType<CommonDGPopupCtrl>();
		// Caches the singleton in Awake, so setRecipeArea depends on Awake having run.
		_userRecipeDataCtrl = UserRecipeDataCtrl.Instance;
	}

	/// <summary>
	/// レシピの情報を描画する
	/// </summary>
	public IEnumerator setRecipeArea(List<MIngredientsAreaVEntity> iREISData, GameObject iObject, GameObject iTextObj)
	{
		// Needs at least one entry, because REISData[0] throws on an empty list.
		var REISData = _userRecipeDataCtrl.CookList ();
		// Starting with the first entry's code means it reuses the button made above instead of
		// making another.
		string REISImg = REISData[0].ingredient_cd;

		GameObject newButton = Instantiate(iObject);
		// Yielding the new object waits one frame before the button is set up.
		yield return newButton;
		REISButtonCtrl buttonCtrl = newButton.GetComponent<REISButtonCtrl>();
		// Text rows go under this button's view transform, not directly under _parentAreaView.
		Transform btnParent = buttonCtrl.setREISView();		// 親を取得
		buttonCtrl.setREISImg(REISData[0].ingredient_cd);		// 画像を反映
		newButton.transform.SetParent (_parentAreaView, false);

		for (int count = 0; count < REISData.Count; count++)	{
			
			// Only a change of code starts a new button, so entries group only when equal codes
			// are adjacent: codes A, A, B, A make three buttons holding two, one and one rows.
			if(REISImg != REISData[count].ingredient_cd){
			
				newButton = Instantiate(iObject);
				yield return newButton;
				
				REISImg = REISData[count].ingredient_cd;
				
				buttonCtrl = newButton.GetComponent<REISButtonCtrl>();
				btnParent = buttonCtrl.setREISView();		// 親を取得
				buttonCtrl.setREISImg(REISData[count].ingredient_cd);		// 画像を反映
				
				newButton.transform.SetParent (_parentAreaView, false);
			}

			GameObject newText = Instantiate(iTextObj);
			REISTextCtrl textCtrl = newText.GetComponent<REISTextCtrl>();
			Text _btntext = newText.GetComponent<Text>();
			textCtrl.setREISTxt(REISData[count].stage_name);
			newText.transform.SetParent (btnParent, false);
			_REISTxt.Add(_btntext);
            // A button is added once per row it holds, so _REISBtn repeats a button that has
            // several rows.
            _REISBtn.Add(newButton);
		}

		// Waits one more frame before the coroutine ends.
		yield return 0;
	}

	/** Cocking Button choice! */
	public void setChefButton( string iCockingType ){
	
		// Same rule as in REDetailCtrl: "CR" shows chef image 0 and turns off button 1's
		// component, "CSR" shows image 1 and turns off button 2, and any other code leaves both as
		// they were.
		switch ( iCockingType  ) {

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

	public void open() {
		// The three views are exclusive by _panelType, while the two gudeG objects follow
		// _gudeGType on their own.
		_areaView.SetActive( _panelType == PanelType.AreaView );
		_gudeGView.SetActive( _panelType == PanelType.gudeG );
		_gudeG.SetActive( _gudeGType == gudeGType.gudeG);
		_gudeGLack.SetActive( _gudeGType == gudeGType.Lack);
		_movieView.SetActive( _panelType == PanelType.Move );

		// Only ever turns the start object on; in every other case it keeps whatever state it
		// already had.
		if ( _gudeGType == gudeGType.gudeG ||  _panelType == PanelType.Move ) {
			_StartObject.SetActive( true );
		}


	}



	/// <summary>
	/// ポップアップのボタンイベントにデフォルトのボタンイベントを追加
	/// </summary>
	private void setButtonEvent(UnityEvent iEvent, UnityAction iAction)
	{
		// Clears earlier listeners, then adds the caller's action before the optional close, so
		// the action runs first.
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
		for (int i = 0; i < _btnChef.Length; i++) {
			_btnChef[i].gameObject.SetActive(false);
		}
		
		for (int i = 0; i < _btnTicket.Length; i++) {
			_btnTicket[i].gameObject.SetActive(false);
		}
		
		_btnChef[0].gameObject.SetActive(true);
		
		// Same table as REDetailCtrl.setTicket: 1 and 1 show both tickets, 0 and 1 show chef
		// button 1 with ticket S, 1 and 0 show ticket A with chef button 2, and 0 and 0 or any
		// negative count show chef buttons 1 and 2.
		if (iTicketA >= 1 && iTicketS >= 1 ) {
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
