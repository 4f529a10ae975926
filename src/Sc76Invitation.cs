/*
 * Runs the friend invitation screen. On initialization it fetches the invitation templates for the
 * current user and loads the popup prefabs. Each share button records which channel it used in
 * m_SocialType, picks the template whose invitation_type equals that channel's enum name, and
 * posts through SocialWorker. The result callback shows the outcome in a label and, when the
 * channel is not available, handles that channel using the m_SocialType recorded by the button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// フレンド招待画面
/// </summary>
public class Sc76Invitation : SceneBase
{
    /// <summary>
    /// The order matters: the buttons store these values as plain ints 0 to 3, and onResult and
    /// onNotAvailable read them back as this enum.
    /// </summary>
    private enum SocialType
    {
        Mail,
        Line,
        Twitter,
        Facebook,
    }

    private GameObject m_PopupCommonDG;                  // ポップアップ
    private GameObject m_ResultDetail;              // フレンド送信詳細
    private CommonDGPopupCtrl m_ResultPopup;        // 送信ポップアップ

    private InvitationDataCtrl m_InvitationDataCtrl;

    private int m_UserId;    
    /// <summary>
    /// Set by each share button before posting, so the result callback knows which channel
    /// answered.
    /// </summary>
    private int m_SocialType;
    
    /// <summary>
    /// Invitation templates loaded once in onInitialize and looked up by invitation_type on each
    /// button press.
    /// </summary>
    private List<MInvitationVEntity> m_InvitationDataList; 
    
    /// <summary>
    /// Shows the channel name and result of the last post.
    /// </summary>
    [SerializeField]
    private Text _testCommunicationResult;

    [SerializeField]
    private PopupCtrl _popupCtrl;

    #region SceneBaseオーバーライドメソッド

    /// <summary>
    /// シーンのデータの読み込み
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator onInitialize()
    {
        m_UserId = new UserDataCtrl().getUser().user_id;
        m_InvitationDataCtrl = InvitationDataCtrl.Instance;

        // Waits for the invitation fetch before reading the list, so m_InvitationDataList holds
        // the fetched data.
        yield return m_InvitationDataCtrl.selectInvitation(m_UserId);

        m_InvitationDataList = m_InvitationDataCtrl.getInvitation();
        _popupCtrl = VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;

        // The common popup and result detail prefabs are loaded one after another, each awaited
        // before its asset is read.
        ResourceRequest aRequestPopupCommondDG;
        aRequestPopupCommondDG = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return aRequestPopupCommondDG;

        ResourceRequest aResultPopupCommondDG;
        aResultPopupCommondDG = Resources.LoadAsync<GameObject>(ResourcePath.invitation._resultInvitationDetail);
        yield return aResultPopupCommondDG;

        //フレンドポップアップ
        m_PopupCommonDG = aRequestPopupCommondDG.asset as GameObject;
        m_ResultDetail = aResultPopupCommondDG.asset as GameObject;
    }

    /// <summary>
    /// 呼び出し失敗ポップアップを生成
    /// </summary>
    private void createResultPopup()
    {
        // Builds the failure popup with a fixed title; the caller opens it.
        string iTitle = "連携失敗";

        // Only one result popup is kept, and the earlier one is destroyed first.
        if (m_ResultPopup != null)
        {
            Destroy(m_ResultPopup.gameObject);
        }

        m_ResultPopup = (Instantiate(m_PopupCommonDG)).GetComponent<CommonDGPopupCtrl>();
        m_ResultPopup.name = "SendFriendsDetailParent";
        m_ResultPopup.setPrefab(m_ResultDetail);
        _popupCtrl.setParent(m_ResultPopup.transform);
       

        m_ResultPopup.setTitle(iTitle);
        m_ResultPopup.setPanel(new Vector2(-160.0f, 950.0f));
        m_ResultPopup.setMessage(new Vector2(0f, 30.0f), new Vector2(-80.0f, -320.0f));
        m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_ResultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);        
        m_ResultPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_ResultPopup.setMessageArea(false);
        m_ResultPopup.setMessageTxt(false);

        // 閉じるボタンの表示、イベント設定処理
        m_ResultPopup.setCansel(true);
        m_ResultPopup.setOnCanselEvent(() =>
        {
            m_ResultPopup.close();
        });

        // Single button layout; both OK and the close button just close the popup.
        m_ResultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ResultPopup.setOKButtonText("OK");
        m_ResultPopup.setOnOKEvent(() =>
        {
            m_ResultPopup.close();
        });

    }

    #endregion

    #region ボタンイベント
    public void onMail()
    {
        m_SocialType = 0;
        // Picks the first template whose invitation_type equals the enum name "Mail"; mail uses
        // its title as the subject and its message as the body.
        MInvitationVEntity Result = m_InvitationDataList.Where(arg => arg.invitation_type == SocialType.Mail.ToString()).FirstOrDefault();
        string iSubject = Result.invitation_title;
        string iTextBody = Result.invitation_message;

        SWorker.SocialWorker.PostMail(null, null, null, iSubject, iTextBody, null, onResult);
    }

    public void onLINE()
    {
        m_SocialType = 1;
        MInvitationVEntity Result = m_InvitationDataList.Where(arg => arg.invitation_type == SocialType.Line.ToString()).FirstOrDefault();
        string iText = Result.invitation_message;

        // LINE sends only the template message; Twitter below sends message and URL, and Facebook
        // sends only the URL.
        SWorker.SocialWorker.PostLine(iText, string.Empty, onResult);
    }

    public void onTwitter()
    {
        m_SocialType = 2;
        MInvitationVEntity Result = m_InvitationDataList.Where(arg => arg.invitation_type == SocialType.Twitter.ToString()).FirstOrDefault();
        string iText = Result.invitation_message;
        string iUrl = Result.invitation_url;

        SWorker.SocialWorker.PostTwitter(iText, iUrl, null, onResult);
    }

    public void OnFacebook()
    {
        m_SocialType = 3;
        MInvitationVEntity Result = m_InvitationDataList.Where(arg => arg.invitation_type == SocialType.Facebook.ToString()).FirstOrDefault();
        string iUrl = Result.invitation_url;

        SWorker.SocialWorker.PostFacebook(null, iUrl, onResult);
    }

    public void onResult(SWorker.SocialWorkerResult iRes)
    {
        // Starts empty, so a result outside the three handled cases leaves only the channel name
        // and prefix in the label.
        string iResult = string.Empty;
        switch (iRes)
        {
            // 成功
            case SWorker.SocialWorkerResult.Success:
                iResult = "Result : Success";
                break;

            // 失敗
            case SWorker.SocialWorkerResult.NotAvailable:
                onNotAvailable();
                iResult = "Result : NotAvailable";
                break;

            // エラー
            case SWorker.SocialWorkerResult.Error:
                iResult = "Result : Error";
                break;
        }
        // Casting the stored int back to SocialType prints the enum name, e.g. "Twitter" followed
        // by the result text for a Twitter post.
        _testCommunicationResult.text = (SocialType)m_SocialType + "通信結果：" + iResult;
    }

    private void onNotAvailable()
    {
        // LINE shows the failure popup, while Twitter and Facebook open that service's login page
        // in the browser.
        switch (m_SocialType)
        {
            case 1:
                createResultPopup();
                m_ResultPopup.open();
                break;
            case 2:
                Application.OpenURL("https://twitter.com/login");
                break;
            case 3:
                Application.OpenURL("https://ja-jp.facebook.com/login/");
                break;
            // Mail (0) falls through here, so an unavailable mail post only updates the result
            // label.
            default:
                break;
        }



    }

    #endregion
    /// <summary>
    /// Clears every child of the shared popup container, where createResultPopup parents its
    /// popups, when this screen is destroyed.
    /// </summary>
    void OnDestroy()
    {
        foreach (Transform content in _popupCtrl.transform)
        {
            Destroy(content.gameObject);
        }
    }
}
