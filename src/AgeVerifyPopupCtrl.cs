/*
 * Collects a birth year and month for an age check popup, tracks whether each is valid, and passes
 * both to callbacks wired to the accept and registration buttons. The two check methods store the
 * latest text and then refresh the registration button, so that button is enabled only while both
 * flags are true. setOnRegistrationEvent must run before either check method, because
 * checkInteractable reads m_RegistrationButton.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 年齢確認のポップアップ.
/// </summary>
public class AgeVerifyPopupCtrl : PopupBase {

	[Header("UI")]

	//承認ボタンのテキスト
	[SerializeField]
	private Text     m_AcceptButtonText;

	//承認ボタン
	[SerializeField]
	private Button	m_AcceptButton;

	//却下ボタン
	[SerializeField]
	private Button	m_RejectButton;

	/// <summary>
	/// Not serialized; it is set only through setOnRegistrationEvent.
	/// </summary>
	private Button  m_RegistrationButton;

	private string  m_Year;

	private string  m_Month;

	bool m_IsValidYear = false;
	bool m_IsValidMonth = false;

	#region Event

	//親ボタン押下
	public void setOnRegistrationEvent(Button iRegistrationButton , UnityEngine.Events.UnityAction<string , string> iCallback) {

		m_RegistrationButton = iRegistrationButton;

		//一旦削除
		m_RegistrationButton.onClick.RemoveAllListeners ();

		//リスナーをはればOK
		m_RegistrationButton.onClick.AddListener(
			() => {
				// The lambda reads the fields at click time, so the callback gets the year and
				// month stored at that moment, not when it was wired.
				iCallback(m_Year , m_Month);
			}
		);
	}

	// 確認ボタン押下
	public void setOnAcceptEvent(UnityEngine.Events.UnityAction<string , string> iCallback) {

		m_AcceptButton.onClick.RemoveAllListeners ();

		//リスナーをはればOK
		m_AcceptButton.onClick.AddListener(
			() => {
				iCallback(m_Year , m_Month);
			}
		);

		
	}

	//拒否ボタン
	public void setOnRejectEvent(UnityEngine.Events.UnityAction iCallback) {

		m_RejectButton.onClick.RemoveAllListeners ();

		//リスナーをはればOK
		m_RejectButton.onClick.AddListener(iCallback);
	}
	#endregion

	#region Text

	public void setAcceptButtonText(string iText) {
		m_AcceptButtonText.text = iText;
	}

	#endregion

	//生年月日更新
	public void checkYearValidation(string iYearTxt) {
		if(!string.IsNullOrEmpty(iYearTxt)) {
			
			m_Year = iYearTxt;
			m_IsValidYear = true;

			checkInteractable ();

		} else {
			
			// On empty input the previous m_Year is kept; only the flag is cleared.
			m_IsValidYear = false;
			checkInteractable ();
		}
	}

	//生年月日更新
	public void checkMonthValidation(string iMonthTxt) {
		if(!string.IsNullOrEmpty(iMonthTxt)) {
			
			m_Month = iMonthTxt;
			// Convert.ToInt32 throws a FormatException on non-numeric text, so only digits are
			// expected here; "13" is stored but leaves the month invalid.
			var month = System.Convert.ToInt32(iMonthTxt);

			m_IsValidMonth = ((1 <= month) && (month <= 12));

			checkInteractable ();

		} else {

			m_IsValidMonth = false;
			checkInteractable ();
		}
	}

	//生年月日更新
	private void checkInteractable() {
		m_RegistrationButton.interactable = m_IsValidYear && m_IsValidMonth;
	}
}
