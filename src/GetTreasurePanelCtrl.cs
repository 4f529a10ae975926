/*
 * Builds a popup that announces a treasure chest reward. createInstance instantiates the shared
 * popup prefab and parents it under the scene's popup controller. It then has the popup create
 * this panel, moves the panel into the popup's message area and calls initialize. The grade (1 to
 * 3) chooses which chest image is shown and which chest name fills the message template.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VALVINOR;
using Object = UnityEngine.Object;

public class GetTreasurePanelCtrl : MonoBehaviour
{
    [SerializeField] private Image[] m_Treasures;
    [SerializeField] private Text m_Message;

    [SerializeField] [TextArea(0, 2)] private string m_MessageTemplate;

    /// <summary>
    /// Returns the popup. OK closes it, and closing then passes the popup to iOnClosedEvent, which
    /// leaves any cleanup to the caller.
    /// </summary>
    public static CommonDGPopupCtrl createInstance (
        GameObject iResPopup,
        GameObject iResGetTreasurePanel,
        int iGrade,
        UnityAction<CommonDGPopupCtrl> iOnClosedEvent
    )
    {
        var popupControler = SceneCtrl.GetInstance()._sharedUI._popupCtrl;

        var popup = Instantiate ( iResPopup ).transform;
        var commonPopup = popup.GetComponent<CommonDGPopupCtrl>();
        popupControler.setParent ( popup );

        commonPopup.setPrefab ( iResGetTreasurePanel );
        var panel = commonPopup.getPrefab().transform;
        // With false, the panel keeps its local layout values instead of its world position.
        panel.SetParent ( commonPopup.m_message, false );
        var treasurePanelCtrl = panel.GetComponent<GetTreasurePanelCtrl>();

        treasurePanelCtrl.initialize( commonPopup, iGrade, iOnClosedEvent );
        
        return commonPopup;
    }

    private void initialize (
        CommonDGPopupCtrl iPopup,
        int iGrade,
        UnityAction<CommonDGPopupCtrl> iOnClosedEvent
    )
    {
        iPopup._panelSize = new Vector2 ( -120.0f, 930.0f );
        iPopup.setTitle ( "宝箱獲得" );
        iPopup.setMessage ( string.Empty );
        iPopup.setButtonType ( CommonDGPopupCtrl.ButtonType.Single );
        iPopup.setOKButtonText( "OK", false );
        iPopup.setOnOKEvent ( iPopup.close );
        iPopup.setOnClosedEvent ( () => iOnClosedEvent ( iPopup ) );

        // m_Treasures needs at least three entries. Grades 1 to 3 enable exactly one image; any
        // other grade hides all three and leaves the chest name empty.
        m_Treasures[0].enabled = ( iGrade == 1 );
        m_Treasures[1].enabled = ( iGrade == 2 );
        m_Treasures[2].enabled = ( iGrade == 3 );

        var gradeText = string.Empty;
        switch ( iGrade )
        {
            case 1: gradeText = "銅の宝箱"; break;
            case 2: gradeText = "銀の宝箱"; break;
            case 3: gradeText = "金の宝箱"; break;
        }

        // The chest name is passed to the template as {0}.
        m_Message.text = string.Format(
            m_MessageTemplate,
            gradeText
        );
    }
}
