/*
 * Builds a popup that warns about exceeding a capacity and offers three buttons, each of which
 * changes scene. createInstance instantiates the popup prefab, hands it to the shared PopupCtrl,
 * places the warning panel from the popup's prefab slot under its message area and calls
 * initialize on that panel. initialize gives the popup a title, no standard buttons and cancel
 * enabled, and wires each panel button to change scene and destroy the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using VALVINOR;

public class WarningOverCapacityPanelCtrl : MonoBehaviour
{
    [SerializeField]
    private Button m_BtnToCooking;
    [SerializeField]
    private Button m_BtnToItemList;
    [SerializeField]
    private Button m_BtnToHome;

    public static CommonDGPopupCtrl createInstance(GameObject iResPopup,
                                                    GameObject iResWarningOverCapacityPanel)
    {
        // The popup controller is read from the scene singleton, so a SceneCtrl with _sharedUI
        // must exist when this runs.
        PopupCtrl lPopupCtrl = SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
        Transform lPopup = Instantiate(iResPopup).transform;
        CommonDGPopupCtrl lCommonDGPopupCtrl = lPopup.GetComponent<CommonDGPopupCtrl>();

        lPopupCtrl.setParent(lPopup);
        lCommonDGPopupCtrl.setPrefab(iResWarningOverCapacityPanel);

        Transform lWarningOverCapacityPanel = lCommonDGPopupCtrl.getPrefab().transform;
        // Parented under m_message with worldPositionStays false, so it keeps its local position,
        // rotation and scale relative to the message area.
        lWarningOverCapacityPanel.SetParent(lCommonDGPopupCtrl.m_message, false);
        WarningOverCapacityPanelCtrl lWarningOverCapacityPanelCtrl = lWarningOverCapacityPanel.GetComponent<WarningOverCapacityPanelCtrl>();
        // initialize is private, so within this class only createInstance wires the panel's
        // buttons.
        lWarningOverCapacityPanelCtrl.initialize(lCommonDGPopupCtrl);
        return lCommonDGPopupCtrl;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    private void initialize(CommonDGPopupCtrl iPopup)
    {
        iPopup._panelSize = new Vector2(-120, 1000);
        iPopup.setTitle("上限オーバー");
        iPopup.setMessage(string.Empty);
        iPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
        // Cancel is allowed and routed to close, and the closed event destroys the popup, so
        // dismissing it removes the whole popup object.
        iPopup.setCansel(true);
        iPopup.setOnCanselEvent(iPopup.close);
        iPopup.setOnClosedEvent(() =>
        {
            Destroy(iPopup.gameObject);
        });
        // Each button looks up the build index of a scene by name, requests the scene change, then
        // destroys the popup directly.
        m_BtnToCooking.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<AppSceneManager>.GetInstance().
                changeScene(BuildScenes.instance.getBuildScene("Sc30Cocking")._index);
            Destroy(iPopup.gameObject);
        });

        m_BtnToItemList.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<AppSceneManager>.GetInstance().
                changeScene(BuildScenes.instance.getBuildScene("Sc72UserItems")._index);
            Destroy(iPopup.gameObject);
        });

        m_BtnToHome.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<AppSceneManager>.GetInstance().
                changeScene(BuildScenes.instance.getBuildScene("Sc06Home")._index);
            Destroy(iPopup.gameObject);
        });
    }
}
