/*
 * Holds the overlay canvas parts. It toggles the whole canvas, shows or hides the loading image,
 * and at Start creates one shared popup from the Popups/CommonPopup resource under the popup area,
 * hidden.
 */
using VALVINOR;
using UnityEngine;
using UnityEngine.UI;

public class OverlayUICtrl : MonoBehaviour
{
    public Image _overlayColor;
    public RectTransform _popupArea;
    public Image _loading;
    public DownloadIndicatorCtrl _downloading;

    /// <summary>
    /// Null until Start has run, so callers must not use it before then.
    /// </summary>
    public CommonPopupCtrl _commonPopup { private set; get; }

    public void setEnable(bool enable)
    {
        GetComponent<Canvas>().enabled = enable;
    }

    public void startLoading()
    {
        _loading.gameObject.SetActive(true);
    }

    public void stopLoading()
    {
        _loading.gameObject.SetActive(false);
    }

    private void Start()
    {
        //オーバーレイUI上のPopupを作る
        GameObject loadObj = Resources.Load<GameObject>("Popups/CommonPopup");
        _commonPopup = Instantiate(loadObj).GetComponent<CommonPopupCtrl>();
        // Parenting with worldPositionStays false keeps the prefab's local layout inside the popup
        // area.
        _commonPopup.transform.SetParent(_popupArea, false);

        //最初は非表示にしておく
        _commonPopup.gameObject.SetActive(false);
    }
}
