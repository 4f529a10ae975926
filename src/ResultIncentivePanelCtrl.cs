/*
 * Shows a reward popup after a stage. createInstance builds the shared popup, places this panel in
 * its message area and calls initialize. initialize picks an image and a message template by
 * testing the incentive code for substrings in a fixed order, so the first match wins. Some kinds
 * use built-in sprites; others load a texture asynchronously and resize it once it has arrived. OK
 * runs the caller's callback and closes the popup, and closing destroys the popup object.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VALVINOR;
using Object = UnityEngine.Object;

public class ResultIncentivePanelCtrl : MonoBehaviour
{
    [SerializeField] private Image m_Image;
    [SerializeField] private Text m_Message;

    [Space]
    [SerializeField] [TextArea(0, 2)] private string m_APMessageTemplate;
    [SerializeField] [TextArea(0, 2)] private string m_BoostMessageTemplate;
    [SerializeField] [TextArea(0, 2)] private string m_CoinMessageTemplate;
    [SerializeField] [TextArea(0, 2)] private string m_GoldMessageTemplate;
    [SerializeField] [TextArea(0, 2)] private string m_TicketMessageTemplate;
    [SerializeField] [TextArea(0, 2)] private string m_RecipeMessageTemplate;
    [SerializeField] [TextArea(0, 2)] private string m_IntersTicketMessageTemplate;
    [SerializeField] private Sprite m_SprAP;
    [SerializeField] private Sprite m_SprCoin;
    [SerializeField] private Sprite m_SprGold;
    [SerializeField] private Sprite m_SprRecipe;

    [Space]
    [SerializeField] [TextArea(0, 1)] private string m_PopupTitle = "エリアクリアボーナス！";
    [SerializeField] [TextArea(0, 1)] private string m_FirstClearTitle = "初回クリアボーナス";

    /// <summary>
    /// The box that every reward image is fitted into, whether it is a built-in sprite or a loaded
    /// texture.
    /// </summary>
    [SerializeField] private Vector2 m_FitImageSize = new Vector2( 360.0f, 360.0f );

    /// <summary>
    /// Returns the created popup. iOnOKEvent may be null, because the OK handler checks it before
    /// calling.
    /// </summary>
    public static CommonDGPopupCtrl createInstance (
        GameObject iResPopup,
        GameObject iResResultIncentivePanel,
        string iStageName,
        string iIncentiveCd,
        string iIncentiveName,
        int iIncentiveNum,
        UnityAction iOnOKEvent
    )
    {
        var popupControler = SceneCtrl.GetInstance()._sharedUI._popupCtrl;

        var popup = Instantiate ( iResPopup ).transform;
        var commonPopup = popup.GetComponent<CommonDGPopupCtrl>();
        popupControler.setParent ( popup );

        commonPopup.setPrefab ( iResResultIncentivePanel );
        var panel = commonPopup.getPrefab().transform;
        panel.SetParent ( commonPopup.m_message, false );
        var resultIncentivePanelCtrl = panel.GetComponent<ResultIncentivePanelCtrl>();

        resultIncentivePanelCtrl.initialize(
            commonPopup,
            iStageName,
            iIncentiveCd,
            iIncentiveName,
            iIncentiveNum,
            iOnOKEvent
        );

        return commonPopup;
    }

    private void initialize (
        CommonDGPopupCtrl iPopup,
        string iStageName,
        string iIncentiveCd,
        string iIncentiveName,
        int iIncentiveNum,
        UnityAction iOnOKEvent
    )
    {
        iPopup._panelSize = new Vector2 ( -120.0f, 930.0f );
        // Codes containing RCP get m_PopupTitle and all other codes get m_FirstClearTitle; the
        // INTERS branch below replaces the title again.
        iPopup.setTitle ( iIncentiveCd.Contains("RCP") ? m_PopupTitle : m_FirstClearTitle );
        iPopup.setMessage ( string.Empty );
        iPopup.setButtonType ( CommonDGPopupCtrl.ButtonType.Single );
        iPopup.setOKButtonText( "OK", false );
        iPopup.setOnOKEvent
        (
            delegate
            {
                // The callback runs before close, so it still sees the popup open.
                if ( iOnOKEvent != null )
                {
                    iOnOKEvent();
                }
                iPopup.close();
            }
        );
        // Closing destroys the whole popup object, so each popup from createInstance can be shown
        // only once.
        iPopup.setOnClosedEvent ( () => Destroy ( iPopup.gameObject ) );

        // Order matters: a code that matches several substrings takes the first branch, so a code
        // containing both TK and RCP is treated as a ticket. A code that matches none leaves the
        // image and message as they are in the prefab.
        if ( iIncentiveCd.Contains ( "ACTPT" ) )
        {
            m_Image.sprite = m_SprAP;
            ImageSizeFitter.Fit ( m_Image, m_FitImageSize.x, m_FitImageSize.y );
            // Templates receive the incentive name as {0} and the count as {1}.
            m_Message.text = string.Format
            (
                m_APMessageTemplate,
                iIncentiveName,
                iIncentiveNum
            );
        }
        else if ( iIncentiveCd.Contains ( "BST" ) )
        {
            // Boost images are loaded from the boosts folder by code plus an _L suffix. Fitting
            // runs in the load callback, after the image has arrived.
            m_Image.gameObject.AddComponent<LoadImageAsyncCtrl>().startLoad
            (
                Path.Combine ( ResourcePath.commonTexture._boostsRoot, iIncentiveCd + "_L" ),
                true,
                delegate
                {
                    ImageSizeFitter.Fit ( m_Image, m_FitImageSize.x, m_FitImageSize.y );
                }
            );
            m_Message.text = string.Format
            (
                m_BoostMessageTemplate,
                iIncentiveName,
                iIncentiveNum
            );
        }
        else if ( iIncentiveCd.Contains ( "COIN" ) )
        {
            m_Image.sprite = m_SprCoin;
            ImageSizeFitter.Fit ( m_Image, m_FitImageSize.x, m_FitImageSize.y );
            m_Message.text = string.Format
            (
                m_CoinMessageTemplate,
                iIncentiveName,
                iIncentiveNum
            );
        }
        else if ( iIncentiveCd.Contains ( "MONEY" ) )
        {
            m_Image.sprite = m_SprGold;
            ImageSizeFitter.Fit ( m_Image, m_FitImageSize.x, m_FitImageSize.y );
            m_Message.text = string.Format
            (
                m_GoldMessageTemplate,
                iIncentiveName,
                iIncentiveNum
            );
        }
        else if ( iIncentiveCd.Contains ( "TK" ) )
        {
            // Ticket images are loaded by the code itself, with no suffix added.
            m_Image.gameObject.AddComponent<LoadImageAsyncCtrl>().startLoad
            (
                Path.Combine ( ResourcePath.commonTexture._ticketsRoot, iIncentiveCd ),
                true,
                delegate
                {
                    ImageSizeFitter.Fit ( m_Image, m_FitImageSize.x, m_FitImageSize.y );
                }
            );
            m_Message.text = string.Format
            (
                m_TicketMessageTemplate,
                iIncentiveName,
                iIncentiveNum
            );
        }
        else if ( iIncentiveCd.Contains ( "RCP" ) )
        {
            m_Image.sprite = m_SprRecipe;
            ImageSizeFitter.Fit ( m_Image, m_FitImageSize.x, m_FitImageSize.y );
            m_Message.text = string.Format
            (
                m_RecipeMessageTemplate,
                iIncentiveName,
                iIncentiveNum
            );
        }
        else if ( iIncentiveCd.Contains ( "INTERS" ) )
        {
            // This case reuses the TK001 ticket image and overrides the title set above.
            m_Image.gameObject.AddComponent<LoadImageAsyncCtrl>().startLoad
            (
                Path.Combine ( ResourcePath.commonTexture._ticketsRoot, "TK001" ),
                true,
                delegate
                {
                    ImageSizeFitter.Fit ( m_Image, m_FitImageSize.x, m_FitImageSize.y );
                }
            );

            iPopup.setTitle( "広告視聴" );
            // The template is formatted with no arguments, so any {0}-style placeholder in it
            // would make string.Format throw.
            m_Message.text = string.Format
            (
                m_IntersTicketMessageTemplate
            );
        }
    }
}
