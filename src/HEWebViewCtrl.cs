/*
 * Shows a native web view positioned over this object's sprite and sets an event title image. Each
 * call to openWebView creates a new WebViewObject and parents it. It then projects the sprite's
 * corners to screen space and turns them into margins, so the view covers the sprite's rectangle.
 * Finally it loads the URL and enables the OK button. closeWebView only hides the most recently
 * created view and needs openWebView to have run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class HEWebViewCtrl : MonoBehaviour
{

    private WebViewObject m_webViewObject;

    [Header("IFDetail")]
    public Image _eventImage;


    public void openWebView(Transform iParentObject, string iUrl, Button iButtonOk)
    {

        m_webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();

        m_webViewObject.Init(
            null,
            false,
            "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
            null,
            null,
            false
            );
        m_webViewObject.tag = "WebView";
        m_webViewObject.transform.SetParent(iParentObject);

        Camera cam = FindCamera();
        var _spTopVector = GetSpritePosition(true);
        var _spBottomVector = GetSpritePosition(false);

        Vector3 _spTop = cam.WorldToScreenPoint(_spTopVector);
        Vector3 _spBottom = cam.WorldToScreenPoint(_spBottomVector);

        // Screen coordinates start at the lower left. For example, on a 1080x1920 screen with
        // corners at (100,300) and (980,1500), the margins come out as left 100, top 420, right
        // 100 and bottom 300.
        var marginLeft = (int)_spTop.x;
        var marginTop = (int)(Screen.height - _spBottom.y);
        var marginRight = (int)(Screen.width - _spBottom.x);
        var marginBottom = (int)_spTop.y;
        Debug.Log("marginL:" + marginLeft + ":marginT:" + marginTop + ":marginR:" + marginRight + ":marginB:" + marginBottom);



        Vector3 newPos = base.gameObject.transform.position;
        newPos.z = 0f;

        m_webViewObject.LoadURL(iUrl);
        m_webViewObject.SetMargins(marginLeft, marginTop, marginRight, marginBottom);
        m_webViewObject.SetVisibility(true);
        m_webViewObject.transform.position = newPos;

        // Registers, for the next page load, a click handler that calls Unity.call('clicked').
        m_webViewObject.EvaluateJS("window.addEventListener('load', function() {   window.addEventListener('click', function() {       Unity.call('clicked');   }, false);}, false);");

        iButtonOk.enabled = true;

    }//openWebView

    /// <summary>
    /// Get a corner of the sprite in world space.
    /// </summary>
    Vector3 GetSpritePosition(bool iTop)
    {
        Vector3 _position = new Vector3();

        SpriteRenderer _spriteRender = base.gameObject.transform.GetComponent<SpriteRenderer>();
        Sprite _sprite = _spriteRender.sprite;
        float _maxX = _sprite.bounds.extents.x;
        float _maxY = _sprite.bounds.extents.y;

        if (iTop)
        {
            // true gives the corner at negative extents (lower left), and false gives the corner
            // at positive extents (upper right).
            _position = new Vector3(-_maxX, -_maxY, 0f);
        }
        else
        {
            _position = new Vector3(_maxX, _maxY, 0f);
        }

        Vector3 _Center = _spriteRender.transform.TransformPoint(_position);
        return _Center;

    }//GetSpritePosition

    Camera FindCamera()
    {
        if (GetComponent<Camera>())
        {
            return GetComponent<Camera>();
        }

        return Camera.main;
    }

    public void closeWebView()
    {
        m_webViewObject.SetVisibility(false);
    }//closeWebView

    public void setEventTitle(Sprite iSprite)
    {
        _eventImage.sprite = iSprite;
    }



}
