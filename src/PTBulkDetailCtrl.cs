/*
 * Body of the bulk-receive popup: it shows how many presents were received at once and plays a
 * sound when opened. setButtonEvent rewires a button so it runs an optional action and then, when
 * _disableOnButtonClicked is on, closes the popup found in Awake.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PTBulkDetailCtrl : MonoBehaviour
{
    private CommonDGPopupCtrl _CommonDGPopupCtrl;

    [Header("PTNum")]
    [SerializeField]
    private Text m_PTNumTxt;

    [SerializeField]
    PlaySoundEffectEvent m_playSoundEffect;

    [Space]
    public bool _disableOnButtonClicked = true;

    /*---------------------------------------------------------------------------------*/
    private void Awake() {
        _CommonDGPopupCtrl = FindObjectOfType<CommonDGPopupCtrl>();
    }

    /*---------------------------------------------------------------------------------*/
    public void open() {
        m_playSoundEffect.play();
    }

    /*---------------------------------------------------------------------------------*/
    private void setButtonEvent(UnityEvent iEvent, UnityAction iAction) {
        // Clearing first means repeated wiring replaces the handlers instead of adding to them.
        iEvent.RemoveAllListeners();

        if(iAction != null) {
            iEvent.AddListener(iAction);
        }

        if(_disableOnButtonClicked == true) {
            iEvent.AddListener(_CommonDGPopupCtrl.close);
        }
    }

    /*---------------------------------------------------------------------------------*/
    public void setPTNum(int iPTNum) {
        // For example, 3 gives "一括受け取り：3件".
        m_PTNumTxt.text = string.Format("一括受け取り：{0}件", iPTNum);
    }
}
