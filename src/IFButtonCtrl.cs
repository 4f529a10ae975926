/*
 * Fills and wires one entry of the information list. SetIFList sets the title, chooses a label
 * sprite from the event name, trims the start date and shows the new badge for unread items. It
 * also stores either the message text or the URL, depending on the message type. The label sprite
 * loads asynchronously from Resources, so it appears a frame or more after SetIFList returns. Taps
 * go to whatever callback setOnTappedEvent supplied, which can then open the message or URL popup
 * through Sc06Home.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.IO;

public class IFButtonCtrl : MonoBehaviour {

    public enum MessageType{

        Message,
        WebView,

    }

    public enum ColorType{

        ACement,
        Event,
        UPdate,

    }

    public MessageType _messageType;

    public MInfomationVEntity _entityAC { get; private set; }

    Sc06Home m_sc06Home;
    [SerializeField]
    GameObject m_New;
    [SerializeField]
    Text m_TitleTxt;
    [SerializeField]
    Text m_StartDateTxt;
    [SerializeField]
    Image m_Label;
    [SerializeField]
    Button m_Button;

    string m_Message;
    string m_URL;

    // Use this for initialization
    void Start () {
        m_sc06Home = FindObjectOfType<Sc06Home>();
    }

    IEnumerator setSprite(string spriteName){

        ResourceRequest request = Resources.LoadAsync<Sprite>(Path.Combine (ResourcePath.home._iflabel, spriteName));
        yield return request;

        Sprite asset = (Sprite)request.asset;

        m_Label.sprite = asset;
    }

    void setMessageType(MessageType iMessageType){
        _messageType = iMessageType;
    }

    /// <summary>
    /// iID is ignored; the call always hides the badge.
    /// </summary>
    public void setNew(int iID){
        m_New.SetActive(false);
    }

    public void SetIFList(string iTitle, string iEvent, string iStartDate, string iEndDate, string iMessageType, string iMessage, string iReadflg, string iUrl = ""){

        m_TitleTxt.text = iTitle;

        SetColor(iEvent);

        // Keeps the first 16 characters; a shorter string throws ArgumentOutOfRangeException.
        string _startDays = iStartDate.Substring(0, 16);
        m_StartDateTxt.text = _startDays;

        // Only a read flag of exactly "0" counts as unread.
        m_New.SetActive(iReadflg.Equals("0"));

        SetMessage(iMessageType, iMessage, iUrl);

    }

    void SetColor(string iEvent){

        // Enum.Parse is case-sensitive here, so iEvent must be exactly ACement, Event or UPdate;
        // any other text throws ArgumentException.
        ColorType _colorType = (ColorType)Enum.Parse(typeof(ColorType), iEvent);

        switch (_colorType)
        {
            case ColorType.ACement:
                StartCoroutine(setSprite("Label_Management"));
                break;
            case ColorType.Event:
                StartCoroutine(setSprite("Label_Event"));
                break;
            case ColorType.UPdate:
                StartCoroutine(setSprite("Label_UpDate"));
                break;
        }

    }

    void SetMessage(string iMessageType, string iMessage, string iUrl){

        MessageType _messageType = (MessageType)Enum.Parse(typeof(MessageType), iMessageType);

        // Only the field for the parsed type is set; the other keeps any earlier value.
        switch (_messageType)
        {
            case MessageType.Message:
                m_Message = iMessage;
                break;
            case MessageType.WebView:
                m_URL = iUrl;
                break;
        }

        setMessageType(_messageType);

    }//SetMessage

    public delegate void OnTapped(IFButtonCtrl iButton);
    public void setOnTappedEvent(OnTapped iAction)
    {
        Button button = m_Button;
        button.onClick.RemoveAllListeners();
        // A null callback leaves the button clickable but doing nothing.
        button.onClick.AddListener(() => {
            if (iAction != null)
            {
                iAction(this);
            }
        });
    }

    public void onClickBtnToIFMessagePopup(){
        m_sc06Home.onClickBtnToIFContentMessagePopup(m_TitleTxt, m_Label, m_Message);
    }

    public void onClickBtnToIFUrlPopup(){
        m_sc06Home.onClickBtnToIFContentUrlPopup(m_URL, m_TitleTxt, m_Label);
    }

}
