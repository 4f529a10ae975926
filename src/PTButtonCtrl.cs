/*
 * One row in the present box list. setPTList stores the row's ids and texts, formats the title and
 * expiry, and picks the icon. Letter codes F, M, R and A are handled directly; all other codes are
 * parsed as a numeric PresentType. Icons load asynchronously into m_Image, from asset bundles or
 * from Resources, and the balloon shows only for avatars and Room. setOnTappedEvent wires the
 * row's click to a callback. onClickBtnToPTPopup hands the stored data to the Sc06Home found in
 * Start, which opens the detail popup.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/*================================================================================================*/
public class PTButtonCtrl : MonoBehaviour
{
    /// <summary>
    /// Numeric codes parsed by setPresent; None has no case there.
    /// </summary>
    public enum PresentType
    {
        None = 0,
        Boost = 1,
        Ticket = 2,
        Room = 3,
        Ingredients = 4,
        SoySauce = 5,
        Coin = 6,
    }
    /// <summary>
    /// Set only for numeric codes; the letter codes handled in setPresentImg leave it unchanged.
    /// </summary>
    public PresentType m_presentType;

    public delegate void OnTapped(PTButtonCtrl iButton);

    private Sc06Home m_sc06Home = null;

    [SerializeField]
    private Text m_Title = null;
    [SerializeField]
    private Text m_ExpireDate = null;
    [SerializeField]
    private Image m_Image = null;
    [SerializeField]
    private Image m_Balloon = null;

    [SerializeField]
    private Button m_Button;

    /*---------------------------------------------------------------------------------*/
    public TUserPresentBoxVEntity _entityPT {
        get; private set;
    }

    /// <summary>
    /// Stored by setPTList and read back only by onClickBtnToPTPopup.
    /// </summary>
    private int m_UserID;
    private int m_BoxID;
    private string m_Type;
    private string m_Name;
    private string m_Message;
    /// <summary>
    /// Kept as a string and parsed to int only when the row is clicked.
    /// </summary>
    private string m_Num;

    /*---------------------------------------------------------------------------------*/
    void Start () {
        m_sc06Home = FindObjectOfType<Sc06Home>();
    }

    /*---------------------------------------------------------------------------------*/
    void setPresentType(PresentType iPresentType) {
        m_presentType = iPresentType;
    }

    /*---------------------------------------------------------------------------------*/
    private IEnumerator setSprite(string iPath, string spriteName) {
        string iSpriteName = string.Empty;

        // "IGD" codes get the "_S" variant, as in the other reward views.
        if (spriteName.StartsWith("IGD")) {
            iSpriteName = spriteName + "_S";
        } else {
            iSpriteName = spriteName;
        }

        var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(iPath, iSpriteName));
        yield return request;
        var asset = request.GetAsset<Sprite>();
        yield return asset;

        m_Image.sprite = asset;
        ImageSizeFitter.Fit(m_Image, m_Image.rectTransform.sizeDelta.x, m_Image.rectTransform.sizeDelta.y);
    }

    private IEnumerator setPresentItem(string spriteName) {
        var request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.home.PresentImagesRoot, spriteName));
        yield return request;
        var asset = (Sprite)request.asset;
        m_Image.sprite = asset;
        ImageSizeFitter.Fit(m_Image, m_Image.rectTransform.sizeDelta.x, m_Image.rectTransform.sizeDelta.y);
    }

    /*---------------------------------------------------------------------------------*/
    private void setImage(string iSprite, bool ibool)
    {
        StartCoroutine("setSprite", iSprite);
        if (ibool == true) {
            m_Image.SetNativeSize();
        }
    }

    /*---------------------------------------------------------------------------------*/
    private void setPresentImg(string iType, string iCD)
    {
        switch (iType)
        {
            // "F" and "M" share the gold egg image.
            case "F":
            case "M":
                StartCoroutine(setPresentItem("GoldEgg_M"));
                m_Balloon.gameObject.SetActive(false);
                break;
            case "R":
                StartCoroutine(setPresentItem("Recipe"));
                m_Balloon.gameObject.SetActive(false);
                break;
            case "A":
                // Avatars use the code as the asset name under the avatar root and are the only
                // letter code that shows the balloon.
                StartCoroutine(setSprite(ResourcePath.avatar._avatarImagesRoot, iCD));
                m_Balloon.gameObject.SetActive(true);
                break;
            default:
                // Anything that is not one of these letters must be a numeric PresentType code.
                setPresent(iType, iCD);
                break;
        }
    }

    /*---------------------------------------------------------------------------------*/
    private void setPresent(string iType, string iCD) {
        // Throws if iType is neither a number nor a member name; for example, "4" becomes
        // Ingredients.
        PresentType iPresentType = (PresentType)System.Enum.Parse(typeof(PresentType), iType);
        switch (iPresentType)
        {
            case PresentType.Boost:
                StartCoroutine(setSprite(ResourcePath.commonTexture._boostsRoot, iCD));
                m_Balloon.gameObject.SetActive(false);
                break;
            case PresentType.Ticket:
                StartCoroutine(setSprite(ResourcePath.commonTexture._ticketsRoot, iCD));
                m_Balloon.gameObject.SetActive(false);
                break;
            // Room shows the recipe image but, unlike R, with the balloon visible.
            case PresentType.Room:
                StartCoroutine(setPresentItem("Recipe"));
                m_Balloon.gameObject.SetActive(true);
                break;
            case PresentType.Ingredients:
                StartCoroutine(setSprite(ResourcePath.commonTexture._ingredientsRoot, iCD));
                m_Balloon.gameObject.SetActive(false);
                break;
            case PresentType.SoySauce:
                StartCoroutine(setPresentItem("PresentIcon_SoySauce"));
                m_Balloon.gameObject.SetActive(false);
                break;
            case PresentType.Coin:
                StartCoroutine(setPresentItem("PresentIcon_Coin"));
                m_Balloon.gameObject.SetActive(false);
                break;
        }
        // Recorded after the icon is chosen, so m_presentType reflects the last numeric code set
        // on this row.
        setPresentType(iPresentType);
    }

    /*---------------------------------------------------------------------------------*/
    private void setTitleMessage(string iTitle) {
        // Titles longer than 15 characters get one line break after the 15th character, so a
        // 20-character title becomes 15 plus 5 on the next line; the rest is never split again.
        if(iTitle.Length > 15) {
            string top = iTitle.Substring(0, 15);
            string botton = iTitle.Substring(15);
            m_Title.text = string.Format("{0}\n{1}", top, botton);
        } else {
            m_Title.text = iTitle;
        }
    }

    /*---------------------------------------------------------------------------------*/
    public void setPTList(
        int iUserID,
        int iBoxID,
        string iTitle,
        string iDescription,
        string iExpireDate,
        string iType,
        string iCD,
        string iName,
        string iNum
    ) {
        m_UserID      = iUserID;
        m_BoxID       = iBoxID;
        m_Message     = iDescription;
        // For example, an expiry string s is shown as "s 迄".
        m_ExpireDate.text = string.Format("{0} 迄", iExpireDate);
        setTitleMessage(iTitle);
        setPresentImg(iType, iCD);
        // These three are stored after the image is set because they are needed only when the row
        // is clicked.
        m_Name        = iName;
        m_Type        = iType;
        m_Num         = iNum;
    }

    /*---------------------------------------------------------------------------------*/
    public void setOnTappedEvent(OnTapped iAction) {
        // Pooled rows are wired again on every list build, so old handlers are removed first.
        m_Button.onClick.RemoveAllListeners();
        m_Button.onClick.AddListener(() => {
            // The null check runs at click time, and the callback receives this row.
            if (iAction != null) iAction(this);
        });
    }
    
    /*---------------------------------------------------------------------------------*/
    public void onClickBtnToPTPopup(){
        // Passes the Text and Image components themselves, not copies of them. int.Parse throws if
        // the stored count is not an integer string.
        m_sc06Home.onClickBtnToPTContentPopup(m_BoxID, m_Title, m_Image, m_ExpireDate.text, m_Type, m_Name, int.Parse(m_Num), m_Message);
    }
}
