/*
 * Turns a button into a press-animated trigger for home-screen actions. Awake attaches a fresh
 * EventTrigger to m_btnObject with pointer-down and pointer-up entries. Pressing enlarges
 * m_animObject by _scale. For a single touch and a nonzero iChangeID, pressing also plays a sound
 * and dispatches by ID to Sc06Home. Releasing shrinks the object by the same amount, so each
 * down/up pair restores the original scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BtnTapCtrl : MonoBehaviour {
    
	public GameObject m_animObject;
	public GameObject m_btnObject;

    [Header("ButtonActoin")]
    [SerializeField]
    PlaySoundEffectEvent _playSoundEffectEvent;
    [SerializeField]
    int iChangeID;
    Sc06Home m_sc06Home;

    EventTrigger _eventTrigger;

    [Header("TapCtrl")]
    public float _scale = 0.1f;

    void Awake()
    {
        m_sc06Home = FindObjectOfType<Sc06Home>();

        _eventTrigger = m_btnObject.AddComponent<EventTrigger>();
        _eventTrigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
        AddPointDown();
        AddPointUp();

    }

    void AddPointDown()
    {
        EventTrigger.Entry _entry = new EventTrigger.Entry();
        _entry.eventID = EventTriggerType.PointerDown;
        _entry.callback.AddListener((x) => PointDown());
        _eventTrigger.triggers.Add(_entry);
    }

    void AddPointUp()
    {
        EventTrigger.Entry _entry = new EventTrigger.Entry();
        _entry.eventID = EventTriggerType.PointerUp;
        _entry.callback.AddListener((x) => PointUp());
        _eventTrigger.triggers.Add(_entry);
    }

    void onClickButton(int iChange){

		switch(iChange){

            case 1:
                AppCtrl.sendAnalyticsLog("HOME", "AD", string.Empty);
                m_sc06Home.onClickBtnToMovieDetailPopup();
				break;

            case 2:
                AppCtrl.sendAnalyticsLog("HOME", "NEW", string.Empty);
                m_sc06Home.onClickBtnToIFPTViewPopup("IF");
				break;

            case 3:
                AppCtrl.sendAnalyticsLog("HOME", "TREASURE", string.Empty);
                m_sc06Home.onClickBtnToChest();
                break;

            default:
                Debug.LogWarning("throw");
                break;

		}
	}

    void PointDown()
    {
        RectTransform _rectTransform = m_animObject.GetComponent<RectTransform>();
        _rectTransform.localScale = new Vector3(_rectTransform.localScale.x + _scale, _rectTransform.localScale.y + _scale, _rectTransform.localScale.z);
        // Input.touchCount is 0 for mouse input, so clicks pass this check. With two or more
        // fingers the button still scales but triggers nothing.
        if (Input.touchCount <= 1 && iChangeID != 0)
        {
            _playSoundEffectEvent.play();
            onClickButton(iChangeID);

        }

    }

    void PointUp()
    {
        RectTransform _rectTransform = m_animObject.GetComponent<RectTransform>();
        _rectTransform.localScale = new Vector3(_rectTransform.localScale.x + -_scale, _rectTransform.localScale.y + -_scale, _rectTransform.localScale.z);

    }

}
