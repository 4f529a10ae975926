/*
 * A popup showing either one OK button or an accept/reject pair, plus an optional cancel button.
 * The text and handlers are set through the setters, and the button layout is applied only when
 * open runs. Each handler setter replaces the button's listeners, and by default it also closes
 * the popup on click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using VALVINOR;
using System.Linq;
using UnityEngine.EventSystems;

public class SearchSortPopup : PopupBase {
	public Text _txtButton;

	public bool _canselButton;

	[Space]
	public ButtonType _buttonType;
	public enum ButtonType {
		Single,
		Double,
	}

	[Header ("Cansel")]
	public Text _txtCansel;
	public Button _btnCansel;

	[Header ("Single")]
	public Text _txtOK;
	public Button _btnOK;

	[Header ("Double")]
	public Text _txtAccept;
	public Button _btnAccept;
	public Text _txtReject;
	public Button _btnReject;

	[Space]
	public bool _disableOnButtonClicked = true;

	/// <summary>
	/// These give direct access to each button's onClick event.
	/// </summary>
	private UnityEvent m_OnCanselClideked { get { return _btnCansel.onClick; } }
	private UnityEvent m_OnOKClideked { get { return _btnOK.onClick; } }
	private UnityEvent m_OnAcceptClideked { get { return _btnAccept.onClick; } }
	private UnityEvent m_OnRejectClideked { get { return _btnReject.onClick; } }

	//--------------------------------------------------------------------------

	public void setButtonTitle(string iText) {
		_txtButton.text = iText;
	}

	public void setOKButtonText(string iText) {
		_txtOK.text = iText;
	}

	public void setAcceptButtonText(string iText) {
		_txtAccept.text = iText;
	}

	public void setRejectButtonText(string iText) {
		_txtReject.text = iText;
	}


	public void setOnCanselEvent(UnityAction iAction) {
		setButtonEvent(m_OnCanselClideked, iAction);
	}

	public void setOnOKEvent(UnityAction iAction) {
		setButtonEvent(m_OnOKClideked, iAction);
	}

	public void setOnAcceptEvent(UnityAction iAction) {
		setButtonEvent(m_OnAcceptClideked, iAction);
	}

	public void setOnRejectEvent(UnityAction iAction) {
		setButtonEvent(m_OnRejectClideked, iAction);
	}

	public void setButtonType(ButtonType iButtonType){
		_buttonType = iButtonType;
	}

	public void setCanselType(bool iCanselType){
		_canselButton = iCanselType;
	}

	public override void open() {
		bool flag = true;
		// Visibility is decided here from _buttonType and _canselButton, so both must be set
		// before open.
		_btnOK.gameObject.SetActive(_buttonType == ButtonType.Single);
		_btnAccept.gameObject.SetActive(_buttonType == ButtonType.Double);
		_btnReject.gameObject.SetActive(_buttonType == ButtonType.Double);
		_btnCansel.gameObject.SetActive(_canselButton == flag);
		base.open();
	}

	private void setButtonEvent(UnityEvent iEvent, UnityAction iAction) {
		// Removes listeners added earlier, so only the latest action stays; listeners set in the
		// inspector are not affected. close is added after the action so the action runs first,
		// and a null action leaves only close.
		iEvent.RemoveAllListeners();
		if (iAction != null) {
			iEvent.AddListener(iAction);
		}
		if (_disableOnButtonClicked) {
			iEvent.AddListener(close);
		}
	}

	//--------------------------------------------------------------------------
}
