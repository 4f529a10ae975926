/*
 * Shows a native web view over the area covered by this object's sprite, then hides it on request.
 * openWebView creates a WebViewObject and projects two sprite corners through a camera to screen
 * space. It turns them into margins from the screen edges, loads the URL, shows the view, injects
 * a click script and enables the given OK button. closeWebView hides the stored view and turns off
 * the shared click wall, so openWebView must have run first.
 */
using UnityEngine;
using UnityEngine.UI;


public class WebViewCtrl : MonoBehaviour
{

        private WebViewObject m_webViewObject;

        /// <summary>
        /// Read from SceneCtrl on every access rather than cached.
        /// </summary>
        private SharedUICtrl m_sharedUICtrl
        {
        get { return SceneCtrl.GetInstance()._sharedUI; }
        }

        public void openWebView(Transform iParentObject,string iUrl ,Button iButtonOk)
    {

            m_webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
            // Passes a fixed user-agent string to the view.
            m_webViewObject.Init (null, false, "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53"
                , null,
                null);
            m_webViewObject.tag = "WebView";
            //Web page position is the child of the display scene object.
            m_webViewObject.transform.SetParent(iParentObject);

            //Image size calculation and position setting.
            var aCamera = this.FindCamera();
			// true gives the sprite's minimum-x, minimum-y corner and false its maximum corner,
			// both in world space.
			Vector3 aBasePositionTopLeft = this.GetSpritePosition (true);
			Vector3 aBasePositionBottonRight = this.GetSpritePosition (false);
			Vector3 aCameraViewPortTopLeft = aCamera.WorldToScreenPoint(aBasePositionTopLeft);
			Vector3 aCameraViewPortBottonRight = aCamera.WorldToScreenPoint (aBasePositionBottonRight);
			int aDeviceWidth = Screen.width;
			int aDeviceHeight = Screen.height;

			//  iPad OS11 等で発生ずれ 範囲中央分からの割合ではなく端末分に対する割合の差
			float aHeightRatioPlus = 1.0f;
			float aWidthRatioPlus = 1.0f;
			if (SystemInfo.deviceModel.Contains ("iPad")) {
				aHeightRatioPlus = 1.15f;
				aWidthRatioPlus = 1.35f;
			}

			// Left and top margins use the first corner's screen x and y. Right and bottom use the
			// second corner's distance from the screen width and height. On an iPad model, x
			// margins are scaled by 1.35 and y margins by 1.15, so a corner x of 100 gives a left
			// margin of 135.
			int aMarginLeft = (int)(aCameraViewPortTopLeft.x * aWidthRatioPlus);
            int aMarginBottom = (int)((Screen.height - aCameraViewPortBottonRight.y) * aHeightRatioPlus);
            int aMarginRight = (int)((Screen.width - aCameraViewPortBottonRight.x) * aWidthRatioPlus);
            int aMarginTop = (int)(aCameraViewPortTopLeft.y * aHeightRatioPlus);

            // The view object is later moved to this object's world position, with z forced to 0.
            Vector3 aViewPosition = gameObject.transform.position;
            aViewPosition.z = 0.0f;
			m_webViewObject.LoadURL(iUrl);
            m_webViewObject.SetMargins(aMarginLeft, aMarginBottom, aMarginRight, aMarginTop);
            m_webViewObject.SetVisibility(true);
            m_webViewObject.transform.position = aViewPosition;
            // After the page load event, every click in the page is reported through Unity.call
            // with 'clicked'.
            m_webViewObject.EvaluateJS("window.addEventListener('load', function() {" +
                "   window.addEventListener('click', function() {" +
                "       Unity.call('clicked');" +
                "   }, false);" +
                "}, false);");
            iButtonOk.enabled = true;
        }


    /// <summary>
    /// Measures extents around the renderer's local origin, then applies the object's position,
    /// rotation and scale through TransformPoint. It needs a SpriteRenderer with a sprite on this
    /// object.
    /// </summary>
    private Vector3 GetSpritePosition(bool iTop)
    {
        Vector3 aVector;
        aVector = new Vector3();
        SpriteRenderer aSpriteRenderer = gameObject.transform.GetComponent<SpriteRenderer>();
        Sprite aSprite = aSpriteRenderer.sprite;
        float aExtentsX = aSprite.bounds.extents.x;
        float aExtentsY = aSprite.bounds.extents.y;
        if (iTop)
        {
            aVector = new Vector3(-aExtentsX, -aExtentsY, 0.0f);
        }
        else
        {
            aVector = new Vector3(aExtentsX, aExtentsY, 0.0f);
        }
        Vector3 aB = aSpriteRenderer.transform.TransformPoint(aVector);
        return aB;
    }

    /// <summary>
    /// Prefers a Camera on this same object, otherwise uses Camera.main.
    /// </summary>
    private Camera FindCamera()
    {
        if (GetComponent<Camera>())
        {
            return GetComponent<Camera>();
        }
        return Camera.main;
    }

    public void closeWebView()
    {
        // Only hides the stored view; the object is not destroyed.
        m_webViewObject.SetVisibility(false);

        if(m_sharedUICtrl._objectClickWall.activeSelf){
            m_sharedUICtrl._objectClickWall.SetActive (false);
        }
    }

}
