/*
 * Fills and shows one detail panel of a shared popup in one of two modes: an information view with
 * a title image and scrollable text, or a present view with an item image, text and a "name ×
 * count" label. Callers fill the content with the setters, choose the mode with setDetailType,
 * then call open, which turns on that mode's objects and turns off the other mode's. setPTImage
 * also resizes the popup through the CommonDGPopupCtrl found in Awake, so it must run after Awake.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;



public class IFPTDetailCtrl : MonoBehaviour
{
    
    public enum DetailType
    {
        IFDetail,
        PTDetail
    }

    public enum PresentType
    {
        None,
        Boost,
        Ticket,
        Room,
        Ingredients,
        SoySauce,
        Coin
    }

    [Space(20)]
    public DetailType _detailType = DetailType.IFDetail;

    [Space(20)]
    public PresentType _presentType = PresentType.None;

    /// <summary>
    /// First CommonDGPopupCtrl found in the scene when Awake runs; setNumber calls it to resize the
    /// popup panel and its message area.
    /// </summary>
    CommonDGPopupCtrl _CommonDGCtrl;

    [SerializeField]
    PlaySoundEffectEvent _playSoundEffetEvent;

    [Header("ScrollerRect")]
    public ScrollRect m_scrollRect;

    [Header("IFDetail")]
    public RectTransform _parentIF;
    public Text _webviewIF;
    public Image _eventImage;

    [Header("PTDetail")]
    public RectTransform _parentPT;
    public Image _imagePT;
    public Text _txtPT;

    [Space(20)]
    public RectTransform m_panelPT;
    public RectTransform m_panelPTImg;

    public Text _nameTxt;

    [Space(20)]
    public bool _disableOnButtonClicked = true;

    void Awake()
    {
        _CommonDGCtrl = FindObjectOfType<CommonDGPopupCtrl>();
    }

    public void setWebViewMessage(string iText)
    {
        _webviewIF.text = iText;
    }

    public void setEventTitle(Sprite iSprite)
    {
        _eventImage.sprite = iSprite;
    }

    public void setPTPanel(Vector2 iPTPos, Vector2 iPTSize)
    {
        m_panelPT.anchoredPosition = iPTPos;
        m_panelPT.sizeDelta = iPTSize;
    }

    public void setPTImg(Vector2 iPTPos)
    {
        m_panelPTImg.anchoredPosition = iPTPos;
    }

    /// <summary>
    /// A vertical normalized position of 1 is the top of the scroll view, so each information view
    /// opens at the start of its text.
    /// </summary>
    void setIFScrollerPosition()
    {
        m_scrollRect.verticalNormalizedPosition = 1f;
    }
    public void setPTImage(Sprite iSprite, string iText, string iType, int iNum, string iName)
    {
        _imagePT.sprite = iSprite;
        _txtPT.text = iText;
        setNumber(iType, iNum, iName);
    }

    /// <summary>
    /// Writes the label first, e.g. name "Coin" and count 3 give "Coin × 3". Type "A" keeps the
    /// image at its native size, uses the taller popup panel (height 1289) and moves and resizes
    /// the PT panel. Every other type fits the image into its current rect, uses the shorter panel
    /// (865) and only moves the image.
    /// </summary>
    void setNumber(string iType, int iNum, string iName)
    {
        _nameTxt.text = string.Format("{0} × {1}", iName, iNum);

        if (iType == "A")
        {
            setPresentType(PresentType.None);

            _imagePT.SetNativeSize();

            _CommonDGCtrl.setPanel(new Vector2(-160f, 1289f));
            setPTPanel(new Vector2(0f, -388f), new Vector2(-120f, 720f));
        }
        else
        {
            ImageSizeFitter.Fit(_imagePT, _imagePT.rectTransform.sizeDelta.x, _imagePT.rectTransform.sizeDelta.y);
            // Any type other than F, M and R must be the exact name of a PresentType member, such
            // as "Coin", because Enum.Parse throws on any other string.
            if (iType != "F" && iType != "M" && iType != "R")
            {
                PresentType presentType = (PresentType)System.Enum.Parse(typeof(PresentType), iType);
                setPresentType(presentType);
            }
            else
            {
                setPresentType(PresentType.None);
            }

            _CommonDGCtrl.setPanel(new Vector2(-160f, 865f));
            setPTImg(new Vector2(0f, -30f));
        }

        _CommonDGCtrl.setMessage(new Vector2(0f, 60f), new Vector2(-80f, -240f));
    }

    void setPresentType(PresentType iPresentType)
    {
        _presentType = iPresentType;
    }

    public void setDetailType(DetailType iDetailType)
    {
        _detailType = iDetailType;
    }

    /// <summary>
    /// Only the objects of the current _detailType stay active, so setDetailType has to run first.
    /// The information view also resets its scroll position, and the present view plays its sound
    /// effect.
    /// </summary>
    public void open()
    {
        _eventImage.gameObject.SetActive(_detailType == DetailType.IFDetail);
        _parentIF.gameObject.SetActive(_detailType == DetailType.IFDetail);
        _parentPT.gameObject.SetActive(_detailType == DetailType.PTDetail);

        _nameTxt.gameObject.SetActive(_detailType == DetailType.PTDetail);

        switch (_detailType)
        {
            case DetailType.IFDetail:
                setIFScrollerPosition();
                break;
            case DetailType.PTDetail:
                _playSoundEffetEvent.play();
                break;
        }
    }

    void setButtonEvent(UnityEvent iEvent, UnityAction iAction)
    {
        iEvent.RemoveAllListeners();

        if (iAction != null)
        {
            iEvent.AddListener(iAction);
        }

        if (_disableOnButtonClicked)
        {
            iEvent.AddListener(_CommonDGCtrl.close);
        }
    }
}
