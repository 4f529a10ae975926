/*
 * Builds the boost-selection panel that sits inside a common two-button popup, so the player can
 * fill slots with boosts before a stage. createInstance instantiates the popup, nests this panel
 * in it and calls initializePopup. initializePopup wires the popup buttons, auto-equips boosts
 * into slots and queues loadDataAsync, which Update steps once per frame until one button exists
 * per owned boost. Tapping a button either raises the buy callback or toggles the boost through
 * trySetData, which rewrites every slot in item_cd order; refreshCheckedBoosts then marks the
 * equipped buttons. Start separately fetches system status so that Accept can divert to an
 * inspection popup, and most handlers ignore input until setActive(true).
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VALVINOR;
using BR.Easing;
using VALVINOR.SoundManagement;
using System;

public class SelectBoostPanelCtrl : MonoBehaviour
{
  // パネルUI
  [SerializeField]
  private Image m_UseAPEffectImage;
  [SerializeField]
  private Text m_APCount;
  [SerializeField]
  private Image[] m_Stars;
  [SerializeField]
  private Text m_StageDescription;
  [SerializeField]
  private SelectBoostSlotCtrl[] m_Slots = null;
  [SerializeField]
  private RectTransform m_BoostListView = null;
  [SerializeField]
  private Image m_IncludeGunnyBag;
  [SerializeField]
  private Image m_IncludeTreasureBox;
  // Assets
  private GameObject m_ResBoostButton = null;
  /// <summary>
  /// Common popup prefab loaded in Start; createInspectionPopup clones it.
  /// </summary>
  private GameObject m_PopupCommonDG;
  // ユーザーブーストリスト
  private Dictionary<string, TUserItemBoostVEntity> m_UserBoostDataDict = null;
  // Boostボタンリスト
  private List<SelectBoostButtonCtrl> m_BoostButtonList;
  // AP切れ時のイベント
  private UnityAction<int, SelectBoostPanelCtrl> m_OnBuyBoostEvent;

  // 初期化
  private bool m_WasLoaded = false;
  /// <summary>
  /// Created at most once by initializePopup and advanced by Update rather than by StartCoroutine;
  /// m_WasLoaded turns true once MoveNext returns false.
  /// </summary>
  private IEnumerator m_LoadIterator;

  /// <summary>
  /// Language sent with the system status request in Start.
  /// </summary>
  private string m_Lang = "Japanese";
  [Header("LocalizeTexts")]
  [SerializeField]
  private LocalizedString m_AcceptButtonText; 
  [SerializeField]
  private LocalizedString m_AcceptButtonTextWithReward; 
  [SerializeField]
  private LocalizedString m_RejectButtonText; 
  private CommonDGPopupCtrl m_Popup;
  private CommonDGPopupCtrl m_InspectionPopup;
  /// <summary>
  /// Gate checked by most button handlers; it stays false until setActive is called, so taps before
  /// then do nothing.
  /// </summary>
  private bool m_IsActive;
  // システム制限メンテメッセージ
  private int m_ReturnCd;
  /// <summary>
  /// m_ReturnCd, m_Title and m_Message are filled from the system status reply in
  /// finishNotSystemLimit; a return code of 1 makes Accept open the inspection popup built from the
  /// title and message.
  /// </summary>
  private string m_Title;
  private string m_Message;

  /// <summary>
  /// Runs as a Unity coroutine: it loads the common popup prefab first, then waits on the system
  /// status request, whose callback stores the values the Accept handler reads.
  /// </summary>
  private IEnumerator Start()
  {
    ResourceRequest resourceRequest = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
    yield return resourceRequest;
    m_PopupCommonDG = resourceRequest.asset as GameObject;

    yield return SystemDataCtrl.Instance.requestSystemStatusAsync(m_Lang, finishNotSystemLimit);
  }


  /// <summary>
  /// Instantiates the popup, parents it under the shared PopupCtrl, moves this panel prefab into
  /// the popup's message container and initializes it with a boost list read from
  /// SelectStageDataCtrl; the caller gets the popup, and its callbacks receive both popup and
  /// panel.
  /// </summary>
  public static CommonDGPopupCtrl createInstance(
    GameObject iResPopup,
    GameObject iResSelectBoostPanel,
    MStageVEntity iStage,
    List<TUserItemBoostVEntity> iBoosts,
    int iStarCount,
    bool iHasReward,
    UnityAction<int, SelectBoostPanelCtrl> iOnBuyBoost,
    UnityAction<CommonDGPopupCtrl, SelectBoostPanelCtrl> iOnAccept,
    UnityAction<CommonDGPopupCtrl, SelectBoostPanelCtrl> iOnReject
    )
  {
    PopupCtrl popupCtrl = SceneCtrl.GetInstance()._sharedUI._popupCtrl;

    Transform root = Instantiate(iResPopup).transform;
    CommonDGPopupCtrl popup = root.GetComponent<CommonDGPopupCtrl>();
    popupCtrl.setParent(root);

    popup.setPrefab(iResSelectBoostPanel);
    Transform panel = popup.getPrefab().transform;
    panel.SetParent(popup.m_message, false);

    SelectBoostPanelCtrl boostPanelCtrl = panel.GetComponent<SelectBoostPanelCtrl>();
    boostPanelCtrl.initializePopup(
      popup,
      popupCtrl,
      iStage,
      new SelectStageDataCtrl().getUserBoostList(),
      iStarCount, iHasReward,
      iOnBuyBoost,
      iOnAccept,
      iOnReject
    );

    return popup;
  }

  private void initializePopup(
    CommonDGPopupCtrl iPopup,
    PopupCtrl iPopupCtrl,
    MStageVEntity iStage,
    List<TUserItemBoostVEntity> iBoosts,
    int iStarCount, bool iHasReward,
    UnityAction<int, SelectBoostPanelCtrl> iOnBuyBoost,
    UnityAction<CommonDGPopupCtrl, SelectBoostPanelCtrl> iOnAccept,
    UnityAction<CommonDGPopupCtrl, SelectBoostPanelCtrl> iOnReject
    )
  {
    m_Popup = iPopup;
    iPopup._disableOnButtonClicked = false;
    iPopup._panelSize = new Vector2(-120, 1400.0f);
    iPopup.setTitle(iStage.stage_name);
    iPopup.setMessage(string.Empty);
    iPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
    iPopup.setAcceptButtonText(iHasReward ? m_AcceptButtonTextWithReward.getValue() : m_AcceptButtonText.getValue(), false);
    iPopup.setRejectButtonText(m_RejectButtonText.getValue(), false);
    // When the status return code is 1, Accept builds and opens the inspection popup without
    // checking m_IsActive, and that popup's OK later runs iOnAccept; otherwise iOnAccept runs
    // directly if the panel is active.
    iPopup.setOnAcceptEvent(() => {
      if (m_ReturnCd == 1)
      {
        createInspectionPopup(iPopup, iPopupCtrl, iOnAccept);
        m_InspectionPopup.open();
        
      } else {
        if (m_IsActive) 
        {
          iOnAccept(iPopup, this);
        }
      }
    });
    iPopup.setOnRejectEvent(() => { if (m_IsActive) iOnReject(iPopup, this); });
    // Closing destroys the whole popup object, and with it this panel nested inside.
    iPopup.setOnClosedEvent(() => {
      Destroy(iPopup.gameObject);
    });

    // Each icon is shown only when the stage's count for that item is above zero.
    m_IncludeGunnyBag.gameObject.SetActive(iStage.gunny_bag_num > 0);
    m_IncludeTreasureBox.gameObject.SetActive(iStage.treasurebox_num > 0);

    updateAPCount();
    setStageDescription(iStage.stage_description);

    // Area 1, stage 9 gets a single dummy boost flagged as dummy, so its slot shows no count and
    // cannot be clicked, and no boost list is loaded; otherwise the owned boosts fill the slots
    // and loading is queued unless it already finished or is pending.
    if (iStage.area_id == 1 && iStage.stage_no == 9)
    {
      setSelectedBoostsOnInitialize(new[] { createDummyBoostData("BST002") }, true);
    }
    else if (iBoosts != null)
    {
      setSelectedBoostsOnInitialize(iBoosts.ToArray(), false);
      if (!m_WasLoaded && m_LoadIterator == null)
      {
        m_LoadIterator = loadDataAsync();
      }
    }
    setStarCount(iStarCount);
    setOnBuyBoostEvent(iOnBuyBoost);
  }

  /// <summary>
  /// Destroys any earlier inspection popup, then fills a fresh clone of the common prefab with the
  /// status title and message. OK forwards to the callback passed in, which the Accept path
  /// supplies as its accept handler, and Cancel only closes the inspection popup; both check
  /// m_IsActive.
  /// </summary>
  private void createInspectionPopup(
    CommonDGPopupCtrl iPopup, PopupCtrl iPopupCtrl,
    UnityAction<CommonDGPopupCtrl, SelectBoostPanelCtrl> iOnReject) {
    
      if (m_InspectionPopup != null)
      {
        Destroy(m_InspectionPopup.gameObject);
      }
      m_InspectionPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
      m_InspectionPopup.name = "InspectionDetail";
      iPopupCtrl.setParent(m_InspectionPopup.transform);
      m_InspectionPopup._panelSize = new Vector2(-120, 900.0f);
      m_InspectionPopup.setTitle(m_Title);
      m_InspectionPopup.setMessage(m_Message);
      m_InspectionPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
      m_InspectionPopup.setAcceptButtonText("OK", false);
      m_InspectionPopup.setRejectButtonText("キャンセル", false);
      m_InspectionPopup.setOnAcceptEvent(() => { if (m_IsActive) iOnReject(iPopup, this); });
      m_InspectionPopup.setOnRejectEvent(() => { if (m_IsActive) m_InspectionPopup.close(); });

  }


  /// <summary>
  /// Coroutine: shows the AP effect image, waits 0.25 s, reparents it to the popup root and eases
  /// it with OutQuart between its start position and the accept button over 0.5 s. After another
  /// 0.25 s it restores the position and parent but leaves the image enabled.
  /// </summary>
  public IEnumerator useAPEffectAsync()
  {
    m_UseAPEffectImage.enabled = true;
    yield return new WaitForSeconds(0.25f);

    m_UseAPEffectImage.rectTransform.SetParent(m_Popup.transform, false);
    float totalTime = 0.5f;
    Vector3 prevPos = m_UseAPEffectImage.rectTransform.position;
    Vector3 targetPos = m_Popup._btnAccept.image.rectTransform.position;
    // i accumulates frame time, so the last step is drawn at some time just below totalTime.
    for (float i = 0.0f; i < totalTime; i += Time.deltaTime)
    {
      m_UseAPEffectImage.rectTransform.position = new Vector3(
        Easing.OutQuart(i, totalTime, targetPos.x, prevPos.x),
        Easing.OutQuart(i, totalTime, targetPos.y, prevPos.y),
        Easing.OutQuart(i, totalTime, targetPos.z, prevPos.z));
      yield return 0;
    }

    yield return new WaitForSeconds(0.25f);

    m_UseAPEffectImage.rectTransform.position = prevPos;
    m_UseAPEffectImage.rectTransform.SetParent(transform, false);
  }


  public void setActive(bool iIsActive)
  {
    m_IsActive = iIsActive;
  }

  /// <summary>
  /// Stars whose index is below the count are shown: a count of 2 with three stars shows the first
  /// two, and zero or a negative count hides all.
  /// </summary>
  private void setStarCount(int iCount)
  {
    for (int i = 0; i < m_Stars.Length; i++)
    {
      m_Stars[i].enabled = iCount > i;
    }
  }

  private void setStageDescription(string iDescription)
  {
    m_StageDescription.text = iDescription;
  }

  private void setOnBuyBoostEvent(UnityAction<int, SelectBoostPanelCtrl> iAction)
  {
    m_OnBuyBoostEvent = iAction;
  }

  private void updateAPCount()
  {
    // Shows the current user's AP after an "x", e.g. 12 gives "x12"; OnEnable also hooks this to
    // UserDataCtrl.onReplaceUser.
    m_APCount.text = string.Format("x{0:G}", new UserDataCtrl().getUser().ap.ToString());
  }

  /// <summary>
  /// Adds the entity's product_num to item_num in the first slot, and separately in the first list
  /// button, whose product_id matches; each loop stops at its first match.
  /// </summary>
  public void updateBoost(int iProductId)
  {
    foreach (SelectBoostSlotCtrl slot in m_Slots)
    {
      if (slot._entity != null && slot._entity.product_id == iProductId)
      {
        slot.updateBoostCount(slot._entity.product_num);
        break;
      }
    }

    foreach (SelectBoostButtonCtrl button in m_BoostButtonList)
    {
      if (button._entity.product_id == iProductId)
      {
        button.updateBoostCount(button._entity.product_num);
        break;
      }
    }
  }

  /// <summary>
  /// Returns equipped entities in slot order, which is item_cd order after any toggle; empty slots
  /// are skipped.
  /// </summary>
  public TUserItemBoostVEntity[] getSelectedBoosts()
  {
    return m_Slots.Where(arg => arg._entity != null).Select(arg => arg._entity).ToArray();
  }

  /// <summary>
  /// Passing an already-equipped entity to trySetData toggles it off, so the remaining boosts are
  /// re-sorted into the slots.
  /// </summary>
  public void removeSetlectedBoost(SelectBoostSlotCtrl iSlot)
  {
    trySetData(iSlot._entity, iSlot._image.sprite);
  }

  private void setSelectedBoostsOnInitialize(TUserItemBoostVEntity[] iBoostEntities, bool iIsDummyData)
  {
    // 自動装着
    var boosts = iBoostEntities.Where(arg1 => arg1.boost_selected_type == "1" && arg1.item_num > 0).ToArray();

    for (int i = 0; i < m_Slots.Length; i++)
    {
      if (i >= boosts.Length) continue;
      m_Slots[i].setData(boosts[i], iIsDummyData);
    }

    for (int i = 0; i < m_Slots.Length; i++)
    {
      // Slot clicks only refresh the list checkmarks, and only once the list exists and the panel
      // is active.
      m_Slots[i].setOnClickedEvent(arg0 => { if (m_IsActive && m_BoostButtonList != null) refreshCheckedBoosts(); });
    }
  }
  private void OnEnable()
  {
    // Subscribing here and unsubscribing in OnDisable stops a disabled panel from receiving
    // updates from the static event.
    UserDataCtrl.onReplaceUser += updateAPCount;
  }

  private void OnDisable()
  {
    UserDataCtrl.onReplaceUser -= updateAPCount;
  }

  private void Update()
  {
    if (m_WasLoaded) return;

    if (m_LoadIterator != null)
    {
      // The early exit in loadDataAsync also counts as finished, so an empty boost list is not
      // retried.
      m_WasLoaded = !m_LoadIterator.MoveNext();
    }
  }

  /// <summary>
  /// Reads the owned-boost dictionary and stops with a warning when it is null or empty; otherwise
  /// it loads the button prefab and builds the list.
  /// </summary>
  private IEnumerator loadDataAsync()
  {
    SelectStageDataCtrl selectStageDataCtrl = new SelectStageDataCtrl();
    m_UserBoostDataDict = selectStageDataCtrl.getUserBoostDict();
    if (m_UserBoostDataDict == null || m_UserBoostDataDict.Count == 0)
    {
      Debug.LogWarning("Has no boosts.");
      yield break;
    }

    ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.selectStage._selectBoostButton);
    yield return request;
    m_ResBoostButton = request.asset as GameObject;

    showBoostList();
  }

  private void finishNotSystemLimit(Dictionary<string, object> iData)
  {
    // The reply must contain return_cd, title and message; return_cd is converted with
    // Convert.ToInt32.
    m_ReturnCd = Convert.ToInt32(iData["return_cd"]);
    m_Title = iData["title"].ToString();
    m_Message = iData["message"].ToString();
  }

  private void showBoostList()
  {
    // Creates one active button per owned boost under the list view, in dictionary value order.
    m_BoostButtonList = new List<SelectBoostButtonCtrl>();

    for (int i = 0; i < m_UserBoostDataDict.Count; i++)
    {
      GameObject gameObject = Instantiate(m_ResBoostButton);
      gameObject.SetActive(true);
      gameObject.transform.SetParent(m_BoostListView, false);

      SelectBoostButtonCtrl ctrl = gameObject.GetComponent<SelectBoostButtonCtrl>();
      ctrl.setData(m_UserBoostDataDict.Values.ToArray()[i]);

      // Declared inside the loop, so each tap closure keeps its own entity.
      TUserItemBoostVEntity entity = m_UserBoostDataDict.Values.ToArray()[i];

      ctrl.setOnTappedEvent(iButton =>
      {
        if (m_IsActive)
        {
          // A boost with none left asks the owner to buy it by product_id; otherwise it toggles in
          // the slots, and an NG sound plays when five are already equipped.
          if (iButton._entity.item_num == 0)
          {
            if (m_OnBuyBoostEvent != null)
            {
              m_OnBuyBoostEvent(iButton._entity.product_id, this);
            }
          }
          else
          {
            if (!trySetData(entity, iButton._image.sprite))
            {
              SoundManager.GetInstance().playSE(ResourcePath.audio._se._buttonNG);
            }
            refreshCheckedBoosts();
          }
        }
      });

      m_BoostButtonList.Add(ctrl);
    }
  }

  private void refreshCheckedBoosts()
  {
    // The Where relies on Unity's object truth test, so empty slots are skipped; a button is
    // checked when its item_cd is equipped.
    List<string> equipped = m_Slots.Where(arg => arg._entity).Select(arg => arg._entity.item_cd).ToList();
    foreach (SelectBoostButtonCtrl ctrl in m_BoostButtonList)
    {
      ctrl.setIsChecked(equipped.Contains(ctrl._entity.item_cd));
    }
  }

  private TUserItemBoostVEntity createDummyBoostData(string iBoostCd)
  {
    // Created as a ScriptableObject with count 1 and selected type "1", so
    // setSelectedBoostsOnInitialize auto-equips it.
    TUserItemBoostVEntity boostEntity = ScriptableObject.CreateInstance<TUserItemBoostVEntity>();

    boostEntity.item_cd = iBoostCd;
    boostEntity.item_num = 1;
    boostEntity.boost_selected_type = "1";
    boostEntity.boost_type = "1";

    return boostEntity;
  }

  /// <summary>
  /// Toggles a boost by item_cd. An equipped boost is removed with an NG sound, and an unequipped
  /// one is added with an OK sound unless five are already equipped; in that case it returns false
  /// and changes nothing. The remaining boosts are sorted by item_cd and written into the slots
  /// from the first, and the rest are cleared: e.g. slots A, C plus B become A, B, C, and tapping C
  /// then leaves A, B.
  /// </summary>
  private bool trySetData(TUserItemBoostVEntity iEntity, Sprite boostImage)
  {
    List<SelectBoostSlotCtrl> equippeds = m_Slots.Where(arg => arg._entity != null).ToList();

    bool isValid = m_Slots.Where(arg => arg._entity != null && arg._entity.item_cd.Equals(iEntity.item_cd)).FirstOrDefault() != null;

    if (equippeds.Count >= 5 && !isValid) return false;

    // Built from the slots themselves, so each entity keeps its slot's sprite through the re-sort.
    Dictionary<TUserItemBoostVEntity, Sprite> source = equippeds.ToDictionary(arg => arg._entity, arg => arg._image.sprite);

    if (!isValid)
    {
      SoundManager.GetInstance().playSE(ResourcePath.audio._se._buttonOK);
      source.Add(iEntity, boostImage);
    }
    else
    {
      SoundManager.GetInstance().playSE(ResourcePath.audio._se._buttonNG);
      source.Remove(source.Keys.Where(arg => arg.item_cd.Equals(iEntity.item_cd)).FirstOrDefault());
    }

    List<KeyValuePair<TUserItemBoostVEntity, Sprite>> equippedPairs = source.OrderBy(arg => arg.Key.item_cd).ToList();
    for (int i = 0; i < m_Slots.Length; i++)
    {
      if (i < equippedPairs.Count)
      {
        m_Slots[i].setData(equippedPairs[i].Key, equippedPairs[i].Value);
      }
      else
      {
        m_Slots[i].clear();
      }
    }

    return true;
  }
}
