/*
 * Fills one day's entry in a login bonus list: the day label, a "×count" text, a received marker
 * and an icon. Codes "1" to "4" load a texture from an asset bundle and wrap it in a new sprite;
 * other codes load a fixed present image from Resources. setData also stores the OK button and its
 * text, so setData must run before finishAnimationButtonEnabled turns them back on.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class NormalLoginBonusContentCtrl : MonoBehaviour
{
    private Button m_OkButton;
    private Text   m_OkButtonText;

    [SerializeField]
    private GameObject _imgImgGetLoginBonusIcon;
    [SerializeField]
    private Image      _imgLoginBonusIcon;
    [SerializeField]
    private Text       _txtLoginBonusDaysNum;
    [SerializeField]
    private Text       _txtBonusName;

    /*---------------------------------------------------------------------------------*/

    public void setData(string iIncentiveType, string iIncentiveLabel, string iIncentiveCd,
        int iIncentiveNum, string iReceiptFlg,         Button iOkButton, Text iOkText)
    {
        m_OkButton     = iOkButton;
        m_OkButtonText = iOkText;

        _txtLoginBonusDaysNum.text = iIncentiveLabel;
        // For example, 5 gives "×5".
        _txtBonusName.text         = "×" + iIncentiveNum.ToString();

        // The received marker shows only when the flag is exactly "2"; any other value hides it.
        _imgImgGetLoginBonusIcon.SetActive(iReceiptFlg == "2");

        // インセンティブ種別
        if (iIncentiveType == "1" || iIncentiveType == "2" || iIncentiveType == "3" || iIncentiveType == "4")
        {
            // Bundle-backed types use the incentive code as the asset name.
            StartCoroutine(GetSpriteAssetBundle(iIncentiveCd, iIncentiveType));
        }
        else
        {
            StartCoroutine(createSprite(iIncentiveType));
        }
    }

    /*---------------------------------------------------------------------------------*/
    private IEnumerator createSprite(string iSpriteType) {
        string aItem = string.Empty;
        // Only "5", "6" and "F" are mapped; any other code leaves aItem empty, so the load path is
        // just the root folder.
        switch(iSpriteType){
            case "5": aItem = "PresentIcon_SoySauce"; break;
            case "6": aItem = "PresentIcon_Coin"; break;
            case "F": aItem = "GoldEgg_M"; break;
        }

        var request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.home.PresentImagesRoot,aItem));
        yield return request;
        var asset = (Sprite)request.asset;

        _imgLoginBonusIcon.sprite = asset;
        // Fits the sprite into the icon's current size rather than the sprite's native size.
        ImageSizeFitter.Fit(_imgLoginBonusIcon, _imgLoginBonusIcon.rectTransform.sizeDelta.x, _imgLoginBonusIcon.rectTransform.sizeDelta.y);
    }

    /*---------------------------------------------------------------------------------*/
    private IEnumerator GetSpriteAssetBundle(string iSpriteName, string iIncentiveType)
    {
        string aRoot = string.Empty;
        switch(iIncentiveType){
            case "1": aRoot = ResourcePath.commonTexture._boostsRoot; break;
            case "2": aRoot = ResourcePath.commonTexture._ticketsRoot; break;
            // Code "3" reads from the tickets root, the same root as "2".
            case "3": aRoot = ResourcePath.commonTexture._ticketsRoot; break;
            case "4":{
                aRoot = ResourcePath.commonTexture._ingredientsRoot;
                // Ingredients use the "_L" variant, so code "c" loads "c_L"; the other types keep
                // the plain name.
                iSpriteName += "_L";
                break;
            }
        }

        // The asset is requested as a Texture and read as a Texture2D, because Sprite.Create needs
        // a Texture2D.
        var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Texture>(Path.Combine(aRoot, iSpriteName));
        yield return request;
        var iTexture = request.GetAsset<Texture2D>();

        // The sprite covers the whole texture with a centred pivot.
        _imgLoginBonusIcon.sprite = Sprite.Create(iTexture, new Rect(0f, 0f, iTexture.width, iTexture.height), Vector2.one * .5f);
        ImageSizeFitter.Fit(_imgLoginBonusIcon, _imgLoginBonusIcon.rectTransform.sizeDelta.x, _imgLoginBonusIcon.rectTransform.sizeDelta.y);
    }

    /// <summary>
    /// Gives other code read access to the received marker object.
    /// </summary>
    [HideInInspector]
    public GameObject _ImgImgGetLoginBonusIcon {
        get { return _imgImgGetLoginBonusIcon; }
    }

    /*---------------------------------------------------------------------------------*/
    public void finishAnimationButtonEnabled()
    {
        // Restores all three parts of the OK button: its click handling, its background image and
        // its label.
        m_OkButton.interactable = true;
        m_OkButton.GetComponent<Image>().enabled = true;
        m_OkButtonText.gameObject.SetActive(true);
    }
}
