/*
 * Builds a mailto URL and opens it in the device's mail app. callMailer first waits for the
 * invitation lookup of the user, then calls OpenMailer. Type 0 makes an inquiry mail to iUrl with
 * the subject, the body and a block of inquiry id, app version, device, OS and language; any other
 * type makes a mail with no address or subject, holding the handover id and password.
 */
using UnityEngine;
using System.Collections;

public class MailerCtrl : MonoBehaviour {

	private static MailerCtrl sInstance;

	//改行
	private const string NEW_LINE_STRING = "\n";  

	public static MailerCtrl Instance {
		get {
			if (sInstance == null) { sInstance = new MailerCtrl(); }
			return sInstance;
		}
	}

	private InvitationDataCtrl m_InvitationDataCtrl;

	private MailerCtrl() {}

	public IEnumerator callMailer(int iUserId , int iType , string iUrl , string isubject , string iInquiryId , string ibody , string iPassword)
	{
		m_InvitationDataCtrl = InvitationDataCtrl.Instance;

		yield return m_InvitationDataCtrl.selectInvitation (iUserId);

		OpenMailer (iType , iUrl, isubject, iInquiryId, ibody , iPassword);
	}
		
	//メーラー起動
	public void OpenMailer(int iType , string iUrl , string isubject , string iInquiryId , string ibody , string iPassword){
		
		//件名
		string testStr = isubject;

		string mailContent = string.Empty;

		string deviceInfo = SystemInfo.deviceModel;

		if (iType == 0)
		{
			mailContent = NEW_LINE_STRING + NEW_LINE_STRING + ibody + NEW_LINE_STRING;
			mailContent = mailContent + "お問い合わせID   : " + iInquiryId + NEW_LINE_STRING;
			mailContent = mailContent + "Ver      : " + Application.version + NEW_LINE_STRING;
			mailContent = mailContent + "Device   : " + deviceInfo + NEW_LINE_STRING;
			mailContent = mailContent + "OS       : " + SystemInfo.operatingSystem + NEW_LINE_STRING;
			mailContent = mailContent + "Language : " + Application.systemLanguage.ToString () + NEW_LINE_STRING;
		}
		else
		{
			mailContent = NEW_LINE_STRING + NEW_LINE_STRING + "引き継ぎID:" + ibody + NEW_LINE_STRING + "パスワード:"+ iPassword + NEW_LINE_STRING;
		}


		// Escaping the body and subject keeps newlines and spaces intact, as %0A and %20, inside
		// the mailto query.
		mailContent = System.Uri.EscapeDataString(mailContent);

		testStr = System.Uri.EscapeDataString(testStr);

		if (iType == 0)
		{
			Application.OpenURL("mailto:" + iUrl + "?subject=" + testStr + "&body=" + mailContent);
		}
		else
		{
			// Only the body is passed here; the address and subject stay empty.
			Application.OpenURL("mailto:" + "" + "?subject=" + "" + "&body=" + mailContent);
		}

	}
}
