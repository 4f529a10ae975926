/*
 * Builds a map-selection popup. The popup prefab is instantiated and parented under the scene's
 * popup controller, and this panel is placed in its message area. initialize then sets the title
 * and wires a single OK button. Callers add map entries afterwards through addSelectMapButton.
 */
using System.Linq;
using VALVINOR;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MapListPanelCtrl : MonoBehaviour
{
    [SerializeField] private RectTransform m_MapListParent;

    public static CommonDGPopupCtrl createInstance (
        GameObject iResPopup,
        GameObject iResMapListPanel,
        UnityAction<CommonDGPopupCtrl> iOnOKEvent,
        UnityAction<CommonDGPopupCtrl> iOnClosedEvent
    )
    {
        var popupController = SceneCtrl.GetInstance()._sharedUI._popupCtrl;

        var popup = Instantiate ( iResPopup ).transform;
        var commonPopup = popup.GetComponent<CommonDGPopupCtrl>();
        popupController.setParent ( popup );

        commonPopup.setPrefab ( iResMapListPanel );
        var panel = commonPopup.getPrefab().transform;
        panel.SetParent ( commonPopup.m_message, false );
        var mapListPanelCtrl = panel.GetComponent<MapListPanelCtrl>();

        mapListPanelCtrl.initialize
        (
            commonPopup,
            iOnOKEvent,
            iOnClosedEvent
        );

        return commonPopup;
    }

    private void initialize (
        CommonDGPopupCtrl iPopup,
        UnityAction<CommonDGPopupCtrl> iOnOKEvent,
        UnityAction<CommonDGPopupCtrl> iOnClosedEvent
    )
    {
        iPopup._panelSize = new Vector2 ( -120.0f, 1000.0f );
        iPopup.setTitle ( "マップ選択" );
        iPopup.setMessage ( string.Empty );
        iPopup.setButtonType ( CommonDGPopupCtrl.ButtonType.Single );
        iPopup.setOKButtonText( "OK", false );
        // OK does not close the popup on its own here; iOnOKEvent receives the popup and has to
        // close it if that is wanted.
        iPopup.setOnOKEvent ( () => iOnOKEvent ( iPopup ) );
        iPopup.setOnClosedEvent ( () => iOnClosedEvent ( iPopup ) );
    }

    /// <summary>
    /// Each button is placed under m_MapListParent in the order this method is called.
    /// </summary>
    public void addSelectMapButton ( SelectMapButtonCtrl iButton )
    {
        // With false, the button keeps its local values instead of its world position.
        iButton.transform.SetParent ( m_MapListParent, false );
    }
}
