/*
 * Builds the present box list and handles receiving presents. loadList fetches the list, loads the
 * row prefab from Resources, and createList fills pooled PTButtonCtrl rows under the parent given
 * to setParent, which must be set first. Tapping a row starts a single receive and opens its
 * detail popup, and getAllPresentBox receives everything at once. Both finish through saveAsyc's
 * callback into clearData, which destroys the rows and resets the list and pool to null so the
 * next loadList rebuilds them. It then refreshes the new and gift indicators and the home icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/*================================================================================================*/
public class PresentCtrl : MonoBehaviour
{
    private List<TUserPresentBoxVEntity> m_PTDataList = null;
    private List<GameObject> m_PTButtonPool = null;
    private GameObject m_ResPTButton = null;
    private RectTransform m_Parent;

    private Sc06Home m_sc06Home = null;
    private PresentDataCtrl m_presentDataCtrl = null;
    private IFPTViewPopupCtrl m_ifptViewPopupCtrl = null;
    private UserDataCtrl m_userDataCtrl;

    [Header("presentNum")]
    private int m_presentNum = 0;
    private bool m_presentOpenflg = false;

    /*---------------------------------------------------------------------------------*/
    void Awake() {
        m_sc06Home = FindObjectOfType<Sc06Home>();
        m_userDataCtrl = m_sc06Home.setUserData();
        m_presentDataCtrl = PresentDataCtrl.Instance;
        m_ifptViewPopupCtrl = FindObjectOfType<IFPTViewPopupCtrl>();
        m_PTDataList = null;
    }

    /*---------------------------------------------------------------------------------*/
    public IEnumerator loadList() {
        // A non-null pool means the list is already built; clearData sets it back to null so the
        // list can be loaded again.
        if (m_PTButtonPool != null) yield break;
        m_PTDataList = m_presentDataCtrl.getPresentBoxList("0");
        // The gift flag stays on only when there are at least two presents; it is turned off for
        // an empty list or a single present.
        m_ifptViewPopupCtrl.setPresentGift(true);

        if(m_PTDataList == null || m_PTDataList.Count == 0) {
            m_ifptViewPopupCtrl.setPresentGift(false);
            Debug.LogWarning("Has no PTDatas.");
            yield break;
        } else if (m_PTDataList.Count == 1) {
            m_ifptViewPopupCtrl.setPresentGift(false);
        }

        var request = Resources.LoadAsync<GameObject>(ResourcePath.popupElement._ptButton);
        yield return request;
        m_ResPTButton = request.asset as GameObject;

        createList();

        yield return null;
    }

    /*---------------------------------------------------------------------------------*/
    private void createList() {

        // Hides every pooled row first, so rows left over from a longer earlier list stay hidden.
        if (m_PTButtonPool != null)
        {

            for (int i = 0; i < m_PTButtonPool.Count; i++)
            {

                m_PTButtonPool[i].SetActive(false);

            }

        }

        for (int i = 0; i < m_PTDataList.Count; i++)
        {

            // Each data item reuses a hidden pooled row or instantiates a new one.
            var parentObject = getFreePTButton();
            parentObject.SetActive(true);
            var buttonCtrl = parentObject.GetComponent<PTButtonCtrl>();
            buttonCtrl.setPTList(m_PTDataList[i].user_id, m_PTDataList[i].present_box_id,
                                    m_PTDataList[i].title, m_PTDataList[i].description,
                                    m_PTDataList[i].expire_date, m_PTDataList[i].present_type,
                                    m_PTDataList[i].present_cd, m_PTDataList[i].present_name,
                                    m_PTDataList[i].present_num);
            // Copied into a local so each row's closure captures its own box id, not a shared
            // variable.
            var boxID = m_PTDataList[i].present_box_id;
            buttonCtrl.setOnTappedEvent((PTButtonCtrl button) =>
            {
                // Starts the receive request for this box, then opens its detail popup.
                getPresent(boxID);
                buttonCtrl.onClickBtnToPTPopup();
            });

        }

    }
    /*---------------------------------------------------------------------------------*/
    private GameObject getFreePTButton() {

        // The pool is created lazily on first use.
        if (m_PTButtonPool == null)
        {
 
            m_PTButtonPool = new List<GameObject>();

        }

        for (int i = 0; i < m_PTButtonPool.Count; i++)
        {

            // The first inactive row is reused, which is why createList hides all rows before
            // filling them.
            if (m_PTButtonPool[i].activeSelf == false)
            {

                return m_PTButtonPool[i];

            }

        }

        var parentObject = GameObject.Instantiate(m_ResPTButton) as GameObject;
        // Passing false keeps the prefab's local layout under the list parent.
        parentObject.transform.SetParent(m_Parent.transform, false);
        m_PTButtonPool.Add(parentObject);
        m_ResPTButton.SetActive(false);

        return parentObject;

    }

    /*---------------------------------------------------------------------------------*/
    private IEnumerator setPresentID() {

        for (int i = 0; i < m_PTDataList.Count; i++) {
            m_PTDataList[i].id = i;
        }

        yield return null;
    }

    /// <summary>
    /// Returns null before loadList has found data and after clearData.
    /// </summary>
    public List<TUserPresentBoxVEntity> getPresentData() {
        return m_PTDataList;
    }

    private void clearData(int iApiType) {
        // The data list and pool are both reset to null here, which lets loadList rebuild them.
        m_PTDataList.Clear();
        m_PTDataList = null;

        for (int i = 0; i < m_PTButtonPool.Count; i++) {
            Destroy(m_PTButtonPool[i].gameObject);
        }
        m_PTButtonPool.Clear();
        m_PTButtonPool = null;

        // API type 2 is the receive-all path, so only that path opens the bulk popup.
        if(iApiType == 2) { setPTBulkPopup(); }

        m_ifptViewPopupCtrl.setPresentNew(m_presentDataCtrl.getPresentReleasable());
        m_ifptViewPopupCtrl.setPresentGift(m_presentDataCtrl.getPresentReleasable());
        m_sc06Home.setIFPTIcon();
    }

    /*---------------------------------------------------------------------------------*/
    private void getPresent(int iPTBoxID) {
        // Runs on the AppCtrl instance rather than this component, so the request is not tied to
        // this object's lifetime.
        AppCtrl.GetInstance().StartCoroutine(getPresentBox(iPTBoxID));
    }

    private void setPTBulkPopup() {
        m_sc06Home.onClickBtnToPTBulkPopup(m_presentNum);
    }

    /*---------------------------------------------------------------------------------*/
    public IEnumerator getPresentBox(int iPTBoxID) {
        // Mode 1 receives the single box with the given id.
        yield return m_presentDataCtrl.saveAsyc(1, iPTBoxID, m_userDataCtrl, (int iApiType) => {
            clearData(iApiType);
        });
    }

    public IEnumerator getAllPresentBox() {
        m_presentNum = m_presentDataCtrl.getPresentNum();
        // Mode 2 receives all presents; the box id is 0 because no single box is targeted.
        yield return m_presentDataCtrl.saveAsyc(2, 0, m_userDataCtrl, (int iApiType) => {
            clearData(iApiType);
        });
    }


    public IEnumerator setFrendButton() {
        // Passes the popup's setPresentToggle as the callback for the bulk return.
        yield return m_presentDataCtrl.setUserBulkReturn(m_userDataCtrl, m_ifptViewPopupCtrl.setPresentToggle);

    }



    /*---------------------------------------------------------------------------------*/
    public void setParent(RectTransform rect) {
        m_Parent = rect;
    }
}
