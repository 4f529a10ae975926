/*
 * Holds a reward panel that open shows, plus a helper that rebinds a UnityEvent. The helper clears
 * old listeners and adds the given action first. When _disableOnButtonClicked is set, the shared
 * CommonDGPopupCtrl's close runs after that action.
 */
using UnityEngine;
using UnityEngine.Events;
using VALVINOR;

public class HEMEDetailCtrl : MonoBehaviour {

    CommonDGPopupCtrl _CommonDGPopupCtrl;

    [Header("Reward")]
    public GameObject m_RewardObject;

    [Space]
	public bool _disableOnButtonClicked = true;

	void Awake()
	{
        _CommonDGPopupCtrl = FindObjectOfType<CommonDGPopupCtrl> ();
    }

    public void open()
    {

        m_RewardObject.SetActive(true);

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
            iEvent.AddListener(_CommonDGPopupCtrl.close);
        }
    }

}
