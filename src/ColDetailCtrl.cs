/*
 * Drives a collection detail view: open shows either the possession or the non-possession panel
 * according to _recipiType, and SetPossession fills the number and image. The createButton
 * coroutine builds one recipe button per entity under m_parentBtn. Each button carries its recipe
 * name through ARButtonCtrl, which stores the name in RecipeData before the shared tap handler
 * calls Sc20Collections.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class ColDetailCtrl : MonoBehaviour
{

    // 所持
    [Header("Possession")]
    public GameObject _Possession;
    public Text _txtPossession;
    public Image _ImgPossession;
    public List<GameObject> m_ButtonPool;
    public Transform m_parentBtn;
    public List<Button> m_button;
    public List<Text> m_Txt;

    // 非所持
    [Header("NotPossession")]
    public GameObject _noPossession;

    private CommonDGPopupCtrl _CommonDGPopupCtrl;
    private Sc20Collections m_sc20Collections;

    public enum RecipiType
    {
        Possession, //所持
        NotPossession, //未所持
    }
    /// <summary>
    /// intention : 所持 未所持用のタイプをセット
    /// </summary>
    /// <param name="iRecipiType">Recipi type.</param>
    [Space]
    public RecipiType _recipiType;
    public void setRecipiType(RecipiType iRecipiType)
    {
        _recipiType = iRecipiType;
    }

    [Space]
    public bool _disableOnButtonClicked = true;


    private void Awake()
    {
        m_sc20Collections = FindObjectOfType<Sc20Collections>();

        _CommonDGPopupCtrl = FindObjectOfType<CommonDGPopupCtrl>();
    }

    public void open()
    {
        // Call setRecipiType first; with the default value, Possession, the possession panel is
        // shown.
        _Possession.SetActive(_recipiType == RecipiType.Possession);
        _noPossession.SetActive(_recipiType == RecipiType.NotPossession);
    }

    private void setButtonEvent(UnityEvent iEvent, UnityAction iAction)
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

    // Buttonの作成
    public IEnumerator createButton(List<MAvatarRecipeListVEntity> iMARList, GameObject iObject)
    {
        for (int i = 0; i < iMARList.Count; ++i)
        {
            GameObject newButton = Instantiate(iObject);
            // Yielding a GameObject waits one frame, so building N buttons takes at least N
            // frames.
            yield return newButton;
            ARButtonCtrl buttonCtrl = newButton.GetComponent<ARButtonCtrl>();
            // Button and Text are the first found in the prefab's hierarchy. The lists and the
            // pool only grow, so a second call adds to the earlier buttons.
            Button _button = newButton.GetComponentInChildren<Button>();
            Text _text = newButton.GetComponentInChildren<Text>();
            _text.text = iMARList[i].recipe_name;
            buttonCtrl.setRecpeName(iMARList[i].recipe_name);
            m_button.Add(_button);
            m_Txt.Add(_text);
            // Passing false for worldPositionStays keeps the prefab's local layout under the new
            // parent.
            newButton.transform.SetParent(m_parentBtn, false);
            m_ButtonPool.Add(newButton);
            // Every button gets the same handler; which recipe was tapped reaches Sc20Collections
            // only through RecipeData, which ARButtonCtrl sets before this runs.
            buttonCtrl.setOnTappedEvent((ARButtonCtrl button) =>
            {
                m_sc20Collections.onClickBtnToCocking();
            });

        }
        yield return 0;
    }
    // image、textの設定
    public void SetPossession(string iNo, Sprite iImage)
    {
        _txtPossession.text = iNo;
        _ImgPossession.sprite = iImage;
    }
}
