/*
 * Shows one reward in a popup: an icon plus a "name × count" label. SetMovie parses the incentive
 * code into IncentiveType and picks the icon source. Boost, ticket and ingredient icons are loaded
 * from asset bundles under a type-specific root, while soy sauce, coin and MONY0 use fixed images
 * from Resources. Icon loading runs as a coroutine, so the count text is written before the sprite
 * arrives. Awake finds the shared popup controller, and setButtonEvent uses it to close the popup
 * after a click when _disableOnButtonClicked is on.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/*================================================================================================*/
public class MovieDetailCtrl : MonoBehaviour
{
    /// <summary>
    /// Values match the numeric codes that SetMovie receives as strings, so "6" and "Coin" both
    /// parse to Coin.
    /// </summary>
    public enum IncentiveType : int {
        Boost = 1,
        Ticket = 2,
        Furniture = 3,
        Ingredients = 4,
        SoySauce = 5,
        Coin = 6,
        MONY0 = 7,
    };

    /// <summary>
    /// Found in Awake; setButtonEvent needs it to be non-null whenever _disableOnButtonClicked is
    /// true.
    /// </summary>
    private CommonDGPopupCtrl _CommonDGPopupCtrl;

    [Header("CommonReward")]
    public Image m_CommonRewardImg;
    public Text  m_CommonRewardCount;

    [Space]
    public bool _disableOnButtonClicked = true;

    /*---------------------------------------------------------------------------------*/
    private IEnumerator setSprite(string iPath, string spriteName) {
        string iSpriteName = string.Empty;

        // Codes starting with "IGD" get the "_S" variant, so "IGD01" loads "IGD01_S" and every
        // other code loads under its own name.
        if (spriteName.StartsWith("IGD")) {
            iSpriteName = spriteName + "_S";
        } else {
            iSpriteName = spriteName;
        }

        // The bundle asset path is the type root joined with the adjusted name.
        var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(iPath, iSpriteName));
        yield return request;
        var asset = request.GetAsset<Sprite>();
        yield return asset;

        m_CommonRewardImg.sprite = asset;
        RectTransform rect = m_CommonRewardImg.rectTransform;
        // Fits the new sprite into the image's current size, so the layout box does not change
        // with the sprite's pixel size.
        ImageSizeFitter.Fit(m_CommonRewardImg, rect.sizeDelta.x, rect.sizeDelta.y);
    }

    private IEnumerator setPresentItem(string spriteName) {
        // Fixed present icons come from Resources, not asset bundles, under the home
        // present-images root.
        var request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.home.PresentImagesRoot, spriteName));
        yield return request;
        var asset = (Sprite)request.asset;
        m_CommonRewardImg.sprite = asset;
        RectTransform rect = m_CommonRewardImg.rectTransform;
        ImageSizeFitter.Fit(m_CommonRewardImg, rect.sizeDelta.x, rect.sizeDelta.y);
    }

    private void Awake() {
        _CommonDGPopupCtrl = FindObjectOfType<CommonDGPopupCtrl>();
    }

    /*---------------------------------------------------------------------------------*/
    public void open() {}

    /*---------------------------------------------------------------------------------*/
    private void setButtonEvent(UnityEvent iEvent, UnityAction iAction) {
        // Clears runtime listeners first, so wiring a reused button again replaces its handlers
        // instead of stacking them.
        iEvent.RemoveAllListeners();

        if(iAction != null) {
            iEvent.AddListener(iAction);
        }

        // Added after iAction, so the caller's action runs before the popup closes.
        if(_disableOnButtonClicked == true) {
            iEvent.AddListener(_CommonDGPopupCtrl.close);
        }
    }

    /*---------------------------------------------------------------------------------*/
    private void setRewardCount(string iName, int iCount){
        // For example, "Coin" and 3 produce "Coin × 3".
        m_CommonRewardCount.text = string.Format("{0} × {1}", iName, iCount);
    }

    /*---------------------------------------------------------------------------------*/
    public void SetMovie(string iEvent, string iCD, string iName, int iCount) {
        // Enum.Parse throws on an unknown name. A numeric string with no matching member, such as
        // "9", parses anyway, matches no case and starts no load.
        switch((IncentiveType)System.Enum.Parse(typeof(IncentiveType), iEvent)){
            case IncentiveType.Boost:
                StartCoroutine(setSprite(ResourcePath.commonTexture._boostsRoot, iCD));
                break;
            case IncentiveType.Ticket:
                StartCoroutine(setSprite(ResourcePath.commonTexture._ticketsRoot, iCD));
                break;
            // No icon is loaded for furniture, so the image keeps whatever sprite it already had.
            case IncentiveType.Furniture:
                break;
            case IncentiveType.Ingredients:
                StartCoroutine(setSprite(ResourcePath.commonTexture._ingredientsRoot, iCD));
                break;
            case IncentiveType.SoySauce:
                StartCoroutine(setPresentItem("PresentIcon_SoySauce"));
                break;
            case IncentiveType.Coin:
                StartCoroutine(setPresentItem("PresentIcon_Coin"));
                break;
            case IncentiveType.MONY0:
                StartCoroutine(setPresentItem("GoldEgg_M"));
                break;
        }
        // Runs for every type, right away, before any started coroutine has set the sprite.
        setRewardCount(iName, iCount);
    }
}
