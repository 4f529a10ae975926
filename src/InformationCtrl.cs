/*
 * Builds the list of notice buttons from InformationDataCtrl's entries under a parent set by
 * SetParent, which must be called before the list is built. loadNoticeList loads the button prefab
 * asynchronously and fills a pool of buttons. A non-null pool marks the list as built and stops
 * later loads. Tapping a button opens a text or URL popup, and for an unread notice it also sends
 * the notice's read flag. clearData then destroys the pool so the next loadNoticeList builds it
 * again, and it refreshes the new-badge and the home icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class InformationCtrl : MonoBehaviour
{

	List<MInfomationVEntity> m_IFDataList;
	List<GameObject> m_IFButtonPool;
	GameObject m_ResIFButton;
	RectTransform m_Parent;

	Sc06Home m_sc06Home;
	IFPTViewPopupCtrl m_ifptViewPopupCtrl;
	InformationDataCtrl m_informationDataCtrl;

	void Awake()
	{
		m_sc06Home = FindObjectOfType<Sc06Home>();
		m_informationDataCtrl = InformationDataCtrl.Instance;
		m_ifptViewPopupCtrl = FindObjectOfType<IFPTViewPopupCtrl> ();

	}

	public IEnumerator loadNoticeList () 
	{
		// Returns at once while a pool exists, so the list is built only once until clearData
		// resets it.
		if( m_IFButtonPool != null ) yield break;
				
		m_IFDataList = m_informationDataCtrl.getInfomationList();
		// With no notices nothing is loaded; the home icon is refreshed and the new-badge is
		// turned off.
		if (m_IFDataList == null || m_IFDataList.Count == 0)
		{
			m_sc06Home.setIFPTIcon();
			m_ifptViewPopupCtrl.setInformationNew(false);
			Debug.LogWarning("Has no IFDatas.");
			yield break;
		}

		ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.popupElement._ifButton);
		yield return request;
		m_ResIFButton = request.asset as GameObject;

		createNoticeList();
		yield return null;
	}

	void createNoticeList()
	{
		// Hides every pooled button first, so getFreeIFButton hands them out again in order before
		// it makes new ones.
		if( m_IFButtonPool != null ) 
		{
			for( int index = 0; index < m_IFButtonPool.Count; index ++ )
			{
				m_IFButtonPool[ index ].SetActive( false );
			}
		}
		for( int index = 0; index < m_IFDataList.Count; index ++ )
		{			
			GameObject obj = getFreeIFButton();
			obj.SetActive( true );
			var buttonCtrl = obj.GetComponent<IFButtonCtrl>();
			// View type "0" shows the notice text and passes no URL; any other type passes the URL
			// and no text.
			if (m_IFDataList[index].info_view_type == "0") 
			{
				buttonCtrl.SetIFList(m_IFDataList[index].info_title,  m_IFDataList[index].info_type, m_IFDataList[index].info_start_at, m_IFDataList[index].info_end_at, m_IFDataList[index].info_view_type, m_IFDataList[index].info_text, m_IFDataList[index].read_flg, string.Empty);
			} 
			else 
			{
				buttonCtrl.SetIFList(m_IFDataList[index].info_title,  m_IFDataList[index].info_type, m_IFDataList[index].info_start_at, m_IFDataList[index].info_end_at, m_IFDataList[index].info_view_type, string.Empty, m_IFDataList[index].read_flg, m_IFDataList[index].info_url);
			}

			var infoID = m_IFDataList [index].info_id;
			var readflg = m_IFDataList [index].read_flg;
			
			if (m_IFDataList[index].info_view_type == "0") 
			{
				buttonCtrl.setOnTappedEvent(
					(button) =>
					{
						buttonCtrl.onClickBtnToIFMessagePopup();
						// readflg is captured when the list is built. "0" marks the notice as new
						// and starts the read-flag request on the AppCtrl singleton, so the
						// coroutine runs on that object rather than on this one.
						if(readflg.Equals("0")) 
						{
							buttonCtrl.setNew(infoID);
							VALVINOR.SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine (setInforeadflg(infoID));
						} 
						else 
						{
							clearData();
						}
					}
				);
			} 
			else 
			{
				buttonCtrl.setOnTappedEvent(
					(button) =>
					{
						buttonCtrl.onClickBtnToIFUrlPopup();
						if(readflg.Equals("0")) 
						{
							buttonCtrl.setNew(infoID);
							VALVINOR.SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine (setInforeadflg(infoID));
						} 
						else 
						{
							clearData();
						}
					}
				);
			}

		}

	}

	GameObject getFreeIFButton()
	{
		if( m_IFButtonPool == null )
			m_IFButtonPool = new List<GameObject>();
		for( int index = 0; index < m_IFButtonPool.Count; index++ )
		{
			if( !m_IFButtonPool[index].activeSelf )
			{
				return m_IFButtonPool [index];


			}

		}
			
		// New buttons are parented with worldPositionStays false, so they keep their prefab's
		// local layout under m_Parent.
		GameObject obj = Instantiate(m_ResIFButton) as GameObject;
		obj.transform.SetParent (m_Parent.transform, false);
		m_IFButtonPool.Add(obj);
		m_ResIFButton.SetActive( false );
		return obj;
	}

	void clearData()
	{
		// The list and the pool are torn down only when both exist, but the badge and the icon are
		// refreshed on every call.
		if( m_IFDataList != null ) 
		{
			if( m_IFButtonPool != null )
			{
				m_IFDataList.Clear();
				m_IFDataList = null;
				for( int index = 0; index < m_IFButtonPool.Count; index ++ )
				{
					Destroy( m_IFButtonPool[ index ].gameObject );
				}
				m_IFButtonPool.Clear();
				m_IFButtonPool = null;

			}

		}

		m_ifptViewPopupCtrl.setInformationNew(m_informationDataCtrl.getInformationReleasable());
		m_sc06Home.setIFPTIcon();
	}

	IEnumerator setInforeadflg(int infoID) {
		yield return m_informationDataCtrl.setUserInfo(infoID, clearData);
	}

	public void SetParent(RectTransform rect)
	{
		m_Parent = rect;
	}

	public void clearIF()
	{
		clearData();
	}
}
