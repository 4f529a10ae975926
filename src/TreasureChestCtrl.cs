/*
 * Drives the home screen's treasure chest panel. It fetches the user's chest list from
 * TreasureChestDataCtrl, draws four chest slots whose prefab and tap action depend on the chests'
 * unlock states, and runs a per-minute countdown for the one chest with a running timer.
 * onInitialize must finish loading prefabs before the load callback calls setContent. The unlock
 * unit and price from that callback feed every cost figure, and m_TotalTime is shared by the slot
 * text, the time-saving popup and the purchase check. Taps go through unlockTreasureBox to the
 * save API, whose callback reloads the list and may show the reward popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using AssetBundles;
using UnityEngine;
using UnityEngine.UI;

using VALVINOR;
using VALVINOR.SoundManagement;

/// <summary>
/// Inherits from TimeCtrl, which supplies the timeCount coroutine used to schedule the countdown
/// ticks.
/// </summary>
public class TreasureChestCtrl : TimeCtrl {
  #region プレハブ

  /// <summary>共通ダイナミック版ポップアップのプレハブ.</summary>
  private GameObject m_PopupCommonDG = null;

  /// <summary>ポップアップのプレハブ.</summary>
  private GameObject m_ResPopup = null;

  /// <summary>時間短縮・ポップアップのプレハブ.</summary>
  private GameObject m_TimeSavingDetail = null;

  /// <summary>宝箱取得ポップアップのプレハブ.</summary>
  private GameObject m_TreasureChestOpenDetail = null;

  /// <summary>チャージ誘導ポップアップのプレハブ.</summary>
  private GameObject m_StoreDetail = null;

  /// <summary>カウント中の宝箱オブジェクト.</summary>
  private GameObject m_ChestLock = null;

  /// <summary>開封中の宝箱オブジェクト.</summary>
  private GameObject m_ChestReleasing = null;

  /// <summary>取得可能の宝箱オブジェクト.</summary>
  private GameObject m_ChestOpen = null;

  /// <summary>宝箱無しのオブジェクト.</summary>
  private GameObject m_ChestNull = null;
  #endregion

  #region ポップアップ

  /// <summary>時間短縮の確認ポップアップ.</summary>
  private CommonDGPopupCtrl m_TimeSavingContentPopup = null;

  /// <summary>宝箱取得ポップアップ.</summary>
  private CommonDGPopupCtrl m_GetTreasureChestContentPopup = null;

  /// <summary>お知らせポップアップ.</summary>
  private CommonDGPopupCtrl m_StorePopup = null;

  /// <summary>時間短縮・ポップアップ.</summary>
  private TimeSavingDetailCtrl m_TimeSavingDetailCtrl = null;

  /// <summary> 宝箱取得ポップアップ.</summary>
  private TreasureChestOpenDetailCtrl m_TreasureChestOpenDetailCtrl = null;

  /// <summary> 宝箱画像タップ時のポップアップ.</summary>
  private PopupCtrl m_popupCtrl = null;

  /// <summary> チャージ誘導ポップアップ.</summary>
  private StorePopupCtrl m_StorePopupCtrl = null;

  /// <summary> TreasureChestDataのMVCクラス.</summary>
  private TreasureChestDataCtrl m_TreasureChestDataCtrl = null;

  #endregion

  #region TreasureChestAPI

  /// <summary>ユーザーID.</summary>
  private int m_UserId = 0;

  /// <summary>ユーザーの所持ぐでたまゴールド.</summary>
  private int m_UserMoney = 0;

  /// <summary>言語(現在は日本語のみ).</summary>
  private const string LANG = "Japanese";

  #endregion

  #region TreasureChest

  /// <summary>宝箱の解放までの残り時間(分).</summary>
  private int m_TotalTime = 0;

  /// <summary>宝箱の時間を減らす単位時間(分).</summary>
  private int m_UnlockTime = 0;

  /// <summary>宝箱の時間を減らすのに必要なぐでたまゴールドの値.</summary>
  private int m_UnlockUseMoney = 0;

  /// <summary>宝箱が空いたかどうかのタイミング.</summary>
  private bool m_TreasureChestOpen = false;

  #region 宝箱カウント中

  /// <summary>残りの時間を表すテキスト.</summary>
  private Text m_TextTimer = null;

  /// <summary>残りGold量を表すテキスト.</summary>
  private Text m_TextButton = null;
  #endregion

  #region 宝箱開封可能の状態

  /// <summary>開封ボタンのオブジェクト.</summary>
  private Button m_SaveButton = null;
  #endregion

  /// <summary>時間経過でカウントダウンするコルーチン.</summary>
  private Coroutine m_CountTimeCoroutine = null;

  /// <summary>宝箱のオブジェクト（ここだけ外部からアタッチ）.</summary>
  [SerializeField] private GameObject[] _treasureChestObjects = null;

  /// <summary>出現中のオブジェクトの保存場所.</summary>
  private List<GameObject> m_ChestObjects = new List<GameObject>();

  /// <summary>宝箱オブジェクトの親.</summary>
  [SerializeField] private GameObject _objectChestParent = null;

  /// <summary>保存した宝箱オブジェクト.</summary>
  private List<GameObject> m_SaveChestObjects = new List<GameObject>();

  /// <summary>取得可能な宝箱があることを示すマーク.</summary>
  public Image _objectObtainableMark = null;

  /// <summary>画像非同期取得のコルーチン保存用.</summary>
  private List<Coroutine> m_ChangeSpriteCoroutine = new List<Coroutine>();

  /// <summary> Homeのタイマーが切れたタイミングを知らせるためのコールバック.</summary>
  public HomeSetTimerCountCallback callbacks;

  /// <summary>ステータスが変わったか.</summary>
  private bool m_ChangeStatusFlag = false;

  /// <summary>定数：60分.</summary>
  private const int ONEHOUR = 60;

  /// <summary>開封アニメーションのオブジェクト.</summary>
  private GameObject TreasureAnimationBox = null;

  /// <summary>宝箱の種類.</summary>
  private string m_TreasureType = null;

  /// <summary>宝箱のID.</summary>
  private int m_SaveTreasureBoxId = 0;

  /// <summary>ぐでたまゴールドの必要数.</summary>
  private int m_SaveUnlockUseMoney = 0;

  #endregion

  #region Public Methods

  /// <summary>
  /// Coroutine that loads all prefabs in sequence, starts the first data load and then plays the
  /// one-time tutorial; iBasePopUp becomes the parent setter for every popup made here.
  /// </summary>
  public IEnumerator onInitialize(PopupCtrl iBasePopUp) {
    m_popupCtrl = iBasePopUp;
    // The user id is read before any API call, because both loadAsync and saveAsync send it.
    m_UserId = new UserDataCtrl().getUser().user_id;
    m_TreasureChestDataCtrl = TreasureChestDataCtrl.Instance;

    // _commonDG is loaded here and again just below into m_ResPopup; the time-saving and reward
    // popups use m_ResPopup, and the store popup uses m_PopupCommonDG.
    ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
    yield return request;
    this.m_PopupCommonDG = request.asset as GameObject;

    request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
    yield return request;
    this.m_ResPopup = request.asset as GameObject;

    request = Resources.LoadAsync<GameObject>(ResourcePath.home._timeSavingDetail);
    yield return request;
    this.m_TimeSavingDetail = request.asset as GameObject;

    request = Resources.LoadAsync<GameObject>(ResourcePath.home._chestOpenDetail);
    yield return request;
    this.m_TreasureChestOpenDetail = request.asset as GameObject;

    request = Resources.LoadAsync<GameObject>(ResourcePath.shop._storeDetail);
    yield return request;
    this.m_StoreDetail = request.asset as GameObject;

    request = Resources.LoadAsync<GameObject>(ResourcePath.home._lockChest);
    yield return request;
    this.m_ChestLock = request.asset as GameObject;

    request = Resources.LoadAsync<GameObject>(ResourcePath.home._nullChest);
    yield return request;
    this.m_ChestNull = request.asset as GameObject;

    request = Resources.LoadAsync<GameObject>(ResourcePath.home._openChest);
    yield return request;
    this.m_ChestOpen = request.asset as GameObject;

    request = Resources.LoadAsync<GameObject>(ResourcePath.home._releasingChest);
    yield return request;
    this.m_ChestReleasing = request.asset as GameObject;

    // Index i holds the prefab for display state i + 1: 0 lock (counting), 1 releasing (timer
    // running), 2 open (ready), 3 lock again for state 4, and 4 the empty chest used for filler
    // slots.
    m_ChestObjects.Add(m_ChestLock);
    m_ChestObjects.Add(m_ChestReleasing);
    m_ChestObjects.Add(m_ChestOpen);
    m_ChestObjects.Add(m_ChestLock);
    m_ChestObjects.Add(m_ChestNull);

    // APIの取得のコールバック.
    StartCoroutine(loadTreasureChestData());
    // The tutorial runs while this key is absent, and the key is written only after all three
    // steps, so leaving partway through shows it again next time.
    if (!PlayerPrefs.HasKey("TREASURE_TUTORIAL_HAS_COMPLETED")) {
      SceneCtrl.GetInstance()._tutorial.setActive(true);
      yield return SceneCtrl.GetInstance()._tutorial.playFreeTutorialAsync(
        "TT201", Vector2.zero, 1000f, "1", true
      );

      yield return SceneCtrl.GetInstance()._tutorial.playFreeTutorialAsync(
        "TT202", Vector2.zero, 1000f, "1"
      );

      yield return SceneCtrl.GetInstance()._tutorial.playFreeTutorialAsync(
        "TT203", Vector2.zero, 1000f, "1", true
      );

      // The tutorial overlay is hidden before the completion key is written, after the third step
      // has finished.
      SceneCtrl.GetInstance()._tutorial.setActive(false);
      PlayerPrefs.SetString("TREASURE_TUTORIAL_HAS_COMPLETED", "TRUE");
    }
  }
  #endregion

  #region API

  /// <summary>Controllerで解放された宝箱のデータを取得してModelに保存するAPI実行.</summary>
  /// <returns>API通信がOKが返却される。API返却時間までコルーチンを停止する.</returns>
  private IEnumerator loadTreasureChestData() {
    // ぐでたまゴールドを取得
    var aUser = new UserDataCtrl().getUser();
    // The stored balance is money plus money_free; onClickBtnTimeSaving reads it again before
    // comparing it with the cost.
    this.m_UserMoney = aUser.money + aUser.money_free;

    // finishGetTreasureChestAPICallBack receives the unlock unit and price and then rebuilds the
    // slots, so no chest is drawn until this call returns.
    yield return m_TreasureChestDataCtrl.loadAsync(
      m_UserId, LANG, true, finishGetTreasureChestAPICallBack
    );
  }

  /// <summary>Controllerで選択した宝箱の解除の情報を保存するAPI実行.</summary>
  /// <param name="iTreasureBoxId">解除する面ボタンのID.</param>
  /// <param name="iUnlockUseMoney">時間短縮で使うぐでたまゴールドの値.</param>
  /// <param name="iApiType">APIの処理種類を判別する引数.</param>
  /// <returns>API通信がOKが返却される。API返却時間までコルーチンを停止する.</returns>
  private IEnumerator saveData(int iTreasureBoxId, int iUnlockUseMoney, int iApiType) {
    // finishSaveTreasureChestAPICallBack gets iApiType back, which lets it tell the open (2),
    // time-saving (1) and other (0) requests apart.
    yield return m_TreasureChestDataCtrl.saveAsync(
      m_UserId, LANG, iTreasureBoxId, iUnlockUseMoney, iApiType, finishSaveTreasureChestAPICallBack
    );
  }
  #endregion

  #region Method

  /// <summary>宝箱の種類で分岐して開封・時短ボタンを押した処理を実行.</summary>
  /// <param name="iTreasureBoxId">宝箱のID.</param>
  /// <param name="iUnlockUseMoney">時間短縮で使うぐでたまゴールドの値.</param>
  /// <param name="iApiType">apiの処理の種類.</param>
  private void unlockTreasureBox(int iTreasureBoxId, int iUnlockUseMoney, int iApiType) {
    // Type 2 is the open request from a ready chest. It disables the button so repeated taps
    // cannot start the animation again, and keeps the id and money for closeAnimation, which sends
    // the save only after the animation ends.
    if (iApiType == 2) {
      m_SaveButton.enabled = false;
      this.m_SaveTreasureBoxId = iTreasureBoxId;
      this.m_SaveUnlockUseMoney = iUnlockUseMoney;
      StartCoroutine(openTreasureAnimation());
    } else {
      // Types 0 and 1 are saved at once: 0 comes from the tap on a state-4 slot, and 1 from the
      // time-saving purchase.
      StartCoroutine(saveData(iTreasureBoxId, iUnlockUseMoney, iApiType));
    }
  }

  /// <summary>非同期取得したデータを使って画面の描写を行う.</summary>
  public void setContent() {
    // Rebuilding always starts from nothing: old slot objects are destroyed and their sprite loads
    // stopped before new ones are made.
    deleteContent();

    // Only one countdown may run; setTimer starts a new one when a chest with a running timer is
    // drawn again.
    if (m_CountTimeCoroutine != null) StopCoroutine(m_CountTimeCoroutine);

    int aContentObjectCount = 0;
    // The panel always shows four slots, and filler chests make up any shortfall after the loop.
    int aAllTreasureCount = 4;

    bool aIsObtainableTreasureExist = false;
    bool aChangingTreasureExist = false;

    var aTreasureBoxList = this.m_TreasureChestDataCtrl.getTreasureBoxList();

    if (aTreasureBoxList != null) {
      // These two flags choose the display mode for every item. If any item has server state "2"
      // the first branch is used, else if any has "3" the second branch, else every item becomes
      // display state 4.
      aIsObtainableTreasureExist = aTreasureBoxList.Any(x => "2".Equals(x.unlock_state_type));
      aChangingTreasureExist = aTreasureBoxList.Any(x => "3".Equals(x.unlock_state_type));

      // Each item yields one slot. int.Parse throws if unlock_state_type is not numeric.
      foreach (TUserTreasureBoxList aTreasureBoxItem in aTreasureBoxList) {
        //宝箱の状態 1:カウント中 2:開封可能状態 3:開封中 4:未表示
        int aTreasureStateType = 0;

        //2:開封可能状態の宝箱が存在する時
        if (aIsObtainableTreasureExist) {
          //受け取った状態で分岐させる
          switch (int.Parse(aTreasureBoxItem.unlock_state_type)) {
            //カウント中
            case 1:
              // With a server "2" chest present, a server "1" chest is drawn locked and dimmed
              // with no tap action.
              aTreasureStateType = 1;
              break;
            //開封可能状態
            case 2:
              // Server state "2" normally becomes display 2 (timer running). When the countdown
              // has reached zero, m_ChangeStatusFlag is set and the same item is drawn as display
              // 3, ready to open, before the server list is reloaded.
              if (!m_ChangeStatusFlag) {
                aTreasureStateType = 2;
              } else {
                aTreasureStateType = 3;
              }
              break;

            case 3: //解除中
              aTreasureStateType = 3;
              break;
            default:
              break;
          }

        //3:解除中の宝箱が存在する時
        } else if (aChangingTreasureExist) {
          // With no server "2" chest, server "3" items are ready to open and every other item is
          // drawn locked.
          if (int.Parse(aTreasureBoxItem.unlock_state_type) == 3) {
            aTreasureStateType = 3; //解除中
          } else {
            aTreasureStateType = 1;
          }
        } else {
          // With neither state present, every chest gets display 4, whose tap sends save type 0.
          aTreasureStateType = 4;
        }
        // The prefab comes from m_ChestObjects[state - 1]. An item left at state 0 (server "2"
        // mode with an unknown server state) would index -1 and throw.
        var aObject = createPrefab(_objectChestParent, m_ChestObjects[aTreasureStateType - 1]);
        m_SaveChestObjects.Add(aObject);
        var aTreasureChestContentCtrl = aObject.gameObject.GetComponent<TreasureChestContentCtrl>();

        switch (aTreasureStateType) {
          case 1:
            // The wait time is in minutes: 120 gives "2時間", 90 gives "1時間30分", 45 gives "45分", and
            // 0 gives "0時間" because 0 % 60 is 0.
            if (aTreasureBoxItem.lock_time % ONEHOUR == 0) {
                aTreasureChestContentCtrl._textLockWaitTime.text = (aTreasureBoxItem.lock_time / ONEHOUR) + "時間";
            } else if (aTreasureBoxItem.lock_time >= ONEHOUR) {
                aTreasureChestContentCtrl._textLockWaitTime.text
                  = (aTreasureBoxItem.lock_time / ONEHOUR) + "時間"
                  + (aTreasureBoxItem.lock_time % ONEHOUR) + "分";
            } else {
                aTreasureChestContentCtrl._textLockWaitTime.text = (aTreasureBoxItem.lock_time % ONEHOUR) + "分";
            }
            aTreasureChestContentCtrl._imageLockIcon.gameObject.SetActive(true);
            // The dark red tint over the icon marks the chest as locked.
            aTreasureChestContentCtrl._imageTreasureIcon.color = new Color(0.25f, 0f, 0f);
            break;
          case 2:
            //Actionを宣言してAddListenerでまとめているクリックイベント
            System.Action<Button, TUserTreasureBoxList> aTreasureBoxTimeSavingCallback =
            (Button button, TUserTreasureBoxList iData) => {
              // The lambda captures this loop's item, so each button opens the time-saving popup
              // for its own chest.
              button.onClick.AddListener(() => {
                createTimeSavingPopup(iData, false);
              });
            };
            aTreasureBoxTimeSavingCallback(aTreasureChestContentCtrl._buttonTreasure, aTreasureBoxItem);

            // 時間を格納する場所
            m_TextTimer = aTreasureChestContentCtrl._textTimer;
            // The countdown writes to these two texts, so only the last display-2 chest drawn
            // keeps a live timer.
            m_TextButton = aTreasureChestContentCtrl._textButton;
            // setTimer also sets m_TotalTime and starts the countdown. It returns true when the
            // time has already run out, and then no texts are written and no countdown starts.
            bool aTimeOut = setTimer(
              aTreasureBoxItem.lock_time, aTreasureBoxItem.open_start_at
            );

            // The timer has expired, so the flag is set and the whole panel is rebuilt with this
            // chest as display 3. The recursive call draws the fillers and clears the flag, so
            // this call returns at once.
            if (aTimeOut) {
              m_ChangeStatusFlag = true;
              setContent();
              return;
            }
            break;
          case 3:
            //宝箱の開封イベント
            //Actionを宣言してAddListenerでまとめているクリックイベント
            System.Action<Button, int, int, int> aTreasureBoxUnlockCallback =
              (Button button, int aTreasureBoxId, int iUnlockUseMoney, int iApiType) => {
                button.onClick.AddListener(() => {
                  unlockTreasureBox(aTreasureBoxId, iUnlockUseMoney, iApiType);
              });
            };

            // Only the last display-3 chest's code and button are kept, and openTreasureAnimation
            // uses that code to choose the animation.
            m_TreasureType = aTreasureBoxItem.treasure_cd;
            m_SaveButton = aTreasureChestContentCtrl._buttonTreasure;

            // 開封ボタンが押された時のイベント
            aTreasureBoxUnlockCallback(aTreasureChestContentCtrl._buttonTreasure, aTreasureBoxItem.treasure_box_id, 0, 2);
            break;
          case 4:
            //Actionを宣言してAddListenerでまとめているクリックイベント
            System.Action<Button, int, int, int> aTreasureBoxSaveCallback =
              (Button button, int aTreasureBoxId, int iUnlockUseMoney, int iApiType) => {
                button.onClick.AddListener(() => {
                  unlockTreasureBox(aTreasureBoxId, iUnlockUseMoney, iApiType);
              });
            };

            // 宝箱を保存しておくイベント
            aTreasureBoxSaveCallback(aTreasureChestContentCtrl._buttonTreasure, aTreasureBoxItem.treasure_box_id, 0, 0);

            // The same minute formatting as display 1 is used, so 0 shows "0時間".
            if (aTreasureBoxItem.lock_time % ONEHOUR == 0) {
                aTreasureChestContentCtrl._textLockWaitTime.text = (aTreasureBoxItem.lock_time / ONEHOUR) + "時間";
            } else if (aTreasureBoxItem.lock_time >= ONEHOUR) {
                aTreasureChestContentCtrl._textLockWaitTime.text
                  = (aTreasureBoxItem.lock_time / ONEHOUR) + "時間"
                  + (aTreasureBoxItem.lock_time % ONEHOUR) + "分";
            } else {
                aTreasureChestContentCtrl._textLockWaitTime.text = (aTreasureBoxItem.lock_time % ONEHOUR) + "分";
            }
            break;
          default:
            break;
        }
        // Each icon loads its sprite by treasure code; the coroutine is kept so deleteContent can
        // stop it when the slot is destroyed.
        m_ChangeSpriteCoroutine.Add(
          StartCoroutine(createSprite(aTreasureBoxItem.treasure_cd,
            aTreasureChestContentCtrl._imageTreasureIcon)));

        aContentObjectCount++;
      }
      // 次の更新まで何もしない時は変化フラグを再び戻しておく
      this.m_ChangeStatusFlag = false;
    }

    // 宝箱を４つ出現させる為に残りの個数を表示させる
    for (int aDummyObjectCount = 0; aDummyObjectCount < aAllTreasureCount - aContentObjectCount; aDummyObjectCount++) {
      // Filler slots use the empty chest prefab. With four or more items this loop does not run,
      // and extra items are all shown.
      var aObject = createPrefab(_objectChestParent, m_ChestObjects[4]);
      m_SaveChestObjects.Add(aObject);
    }
  }

  /// <summary> 時間短縮のContentオブジェクトのひな形からポップアップのオブジェクトを生成する. </summary>
  /// <param name="iData">宝箱の情報.</param>
  /// <param name="iMoneyShortage">所持ぐでたまゴールドが不足しているか.</param>
  public void createTimeSavingPopup(TUserTreasureBoxList iData, bool iMoneyShortage) {
    // Only one time-saving popup exists at a time; an earlier one is destroyed before the new one
    // is built.
    if (m_TimeSavingContentPopup != null) {
      Destroy(m_TimeSavingContentPopup.gameObject);
    }

    // While this flag is true, changeTimeGoldPoint also updates the popup's timer and cost each
    // minute. Only the OK handler of the single-button version clears it.
    m_TreasureChestOpen = true;

    string aTitle = "時間短縮";

    // ポップアップを作る.
    var aPopupObject = Instantiate(m_ResPopup);
    m_TimeSavingContentPopup = aPopupObject.GetComponent<CommonDGPopupCtrl>();
    m_TimeSavingContentPopup.name = "TimeSavingPopup";

    m_TimeSavingContentPopup.setPrefab(m_TimeSavingDetail);
    GameObject aInstanceObject = m_TimeSavingContentPopup.getPrefab();
    m_TimeSavingDetailCtrl = aInstanceObject.GetComponent<TimeSavingDetailCtrl>();

    m_popupCtrl.setParent(m_TimeSavingContentPopup.transform);
    m_TimeSavingContentPopup.setTitle(aTitle);
    m_TimeSavingContentPopup.setPanel(new Vector2(-160f, 1200f));
    m_TimeSavingContentPopup.setMessage(new Vector2(0f, 50f), new Vector2(-80f, -290f));
    m_TimeSavingContentPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
    m_TimeSavingContentPopup.setMessageType(PopupBase.MessageType.Simple);
    m_TimeSavingContentPopup.setMessageArea(false);
    m_TimeSavingContentPopup.setMessageTxt(false);
    m_TimeSavingContentPopup.setCansel(true);
    m_TimeSavingContentPopup.setOnCanselEvent(() => { this.m_TimeSavingContentPopup.close(); });
    // The shortage version offers buying gold (OnStorePopup) or cancelling; the normal version
    // offers one OK button that runs the purchase check in onClickBtnTimeSaving.
    if (iMoneyShortage) {
      m_TimeSavingContentPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
      m_TimeSavingContentPopup.setAcceptButtonText("ぐでたまゴールド購入", false);
      m_TimeSavingContentPopup.setOnAcceptEvent(
        () => {
          //お金を買う画面に移行
          OnStorePopup();
        }
      );
      m_TimeSavingContentPopup.setRejectButtonText("キャンセル", false);
      m_TimeSavingContentPopup.setOnRejectEvent(
        () => {
          this.m_TimeSavingContentPopup.close();
        }
      );
    } else {
      m_TimeSavingContentPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
      m_TimeSavingContentPopup.setOKButtonText("オープン", false);

      m_TimeSavingContentPopup.setOnOKEvent(
        () => {
          m_TreasureChestOpen = false;
          this.m_TimeSavingContentPopup.close();
          onClickBtnTimeSaving(iData);
        }
      );
    }

    // The cost uses the same formula as setTimer. RoundToInt gets an int here, so for 95 minutes,
    // a 30-minute unit and a price of 10 the popup shows 40, the same as the slot button.
    m_TimeSavingDetailCtrl.onInitialize(iData, m_TotalTime,
      Mathf.RoundToInt((m_TotalTime / m_UnlockTime + 1) * m_UnlockUseMoney).ToString(),
      iMoneyShortage);
    m_TimeSavingContentPopup.open();
  }

  /// <summary>宝箱を開封したポップアップ.</summary>
  /// <param name="iDataList">宝箱のインセンティブリスト.</param>
  public void createTreasureChestOpenDetailPopup(List<TIncentiveItemVEntity> iDataList) {
    // Any earlier reward popup is destroyed so only one can be open.
    if (m_GetTreasureChestContentPopup != null) {
      Destroy(m_GetTreasureChestContentPopup.gameObject);
    }

    // ポップアップを作る.
    var aRes = Instantiate(m_ResPopup);
    m_GetTreasureChestContentPopup = aRes.GetComponent<CommonDGPopupCtrl>();
    m_GetTreasureChestContentPopup.name = "TreasureChestOpenPopup";

    m_GetTreasureChestContentPopup.setPrefab(m_TreasureChestOpenDetail);
    GameObject aInstanceObject = m_GetTreasureChestContentPopup.getPrefab();
    m_TreasureChestOpenDetailCtrl = aInstanceObject.GetComponent<TreasureChestOpenDetailCtrl>();

    m_popupCtrl.setParent(m_GetTreasureChestContentPopup.transform);
    m_GetTreasureChestContentPopup.setTitle("獲得");
    m_GetTreasureChestContentPopup.setPanel(new Vector2(-160f, 1200f));
    m_GetTreasureChestContentPopup.setMessage(new Vector2(0f, 47.5f), new Vector2(-20f, -215f));
    m_GetTreasureChestContentPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
    m_GetTreasureChestContentPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
    m_GetTreasureChestContentPopup.setMessageType(PopupBase.MessageType.Simple);
    m_GetTreasureChestContentPopup.setMessageArea(false);

    m_GetTreasureChestContentPopup.setMessageTxt(false);
    // Closing the reward popup loads the chest list again; the save callback that opened this
    // popup has already started one load.
    m_GetTreasureChestContentPopup.setOnOKEvent(() => {
      StartCoroutine(loadTreasureChestData());
      m_GetTreasureChestContentPopup.close();
    });
    m_GetTreasureChestContentPopup.setOKButtonText("閉じる", false);

    // The detail view gets the incentive list from the last save response.
    m_TreasureChestOpenDetailCtrl.onInitialize(iDataList);

    // Requires openTreasureAnimation to have created TreasureAnimationBox. The type-2 path always
    // runs it first, so the animation object is removed when the rewards appear.
    Destroy(TreasureAnimationBox.gameObject);

    m_GetTreasureChestContentPopup.open();

    ResourcePath.Audio aSoundRoot = ResourcePath.audio;
    SoundManager.GetInstance().playSE(aSoundRoot._se._getResultReward);
  }


  /// <summary>ぐでたまゴールド購入のポップアップ画像読み込み完了.</summary>
  public void OnStorePopup() {
    // The store popup is built only on the first call and then reused; each later call only opens
    // it again.
    if (m_StorePopup == null) {
      var aTitle = "ぐでたまゴールド購入";

      var aPopupObject = Instantiate(m_PopupCommonDG);
      this.m_StorePopup = aPopupObject.GetComponent<CommonDGPopupCtrl>();
      this.m_StorePopup.name = "StoreDetail";

      m_StorePopup.setPrefab(m_StoreDetail);
      GameObject aInstanceObject = m_StorePopup.getPrefab();
      m_StorePopupCtrl = aInstanceObject.GetComponent<StorePopupCtrl>();

      m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
      m_popupCtrl.setParent(m_StorePopup.transform);

      m_StorePopup.setTitle(aTitle);
      m_StorePopup.setPanel(new Vector2(-160f, 1400f));
      m_StorePopup.setMessage(new Vector2(0f, 30f), new Vector2(-80, -320f));
      m_StorePopup.setMessageTxt(false);

      m_StorePopup.setCansel(true);
      m_StorePopup.setOnCanselEvent(() => this.m_StorePopup.close());

      m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
      m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記", true);
      m_StorePopup.setOnAcceptEvent(() => {
        // The click wall is turned on before the web view request; finishWebViewAPI then passes
        // the URL to the store controller.
        SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
        // The two buttons differ only in the UrlType they request, AOSCT for the accept button and
        // AOS for the reject button, and both close the store popup.
        StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(
          this.m_UserId,
          WebViewDataCtrl.Instance.getUrl((int)WebViewDataCtrl.UrlType.AOSCT),
          (int)WebViewDataCtrl.UrlType.AOSCT, false, finishWebViewAPI
        ));
        this.m_StorePopup.close();
      });

      // The reject button's sound is changed to the OK sound, so both buttons play the same sound.
      PlaySoundEffectEvent aEvent = m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>();
      ResourcePath.Audio aSoundRoot = ResourcePath.audio;
      aEvent._seName = aSoundRoot._se._buttonOK;

      m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);
      m_StorePopup.setOnRejectEvent(() => {
        SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
        StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(
          this.m_UserId,
          WebViewDataCtrl.Instance.getUrl((int)WebViewDataCtrl.UrlType.AOS),
          (int)WebViewDataCtrl.UrlType.AOS, false, finishWebViewAPI
        ));
        this.m_StorePopup.close();
      });
    }

    m_StorePopup.open();

    // 画像の読み込みと表示
    this.m_StorePopupCtrl.open();
    // The component is disabled right after open() is called on it.
    this.m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;
  }
  #endregion

  #region TreasureChestOthers

  /// <summary>宝箱横のコンテンツのタイマーを起動.</summary>
  /// <param name="iLockTime"> 宝箱の解除にかかる時間.</param>
  /// <param name="iOpenStartAt"> 宝箱を開けた時の時間.</param>
  /// <returns>最初にコンテンツのタイマーをカウントダウンさせるか否か。.</returns>
  private bool setTimer(int iLockTime, string iOpenStartAt) {
    int aPastTime = 0;
    bool aTimeOutFlag = true;

    // Whole minutes elapsed, days included. For example, 1 day 1 h 25 min 40 s elapsed gives 1525 minutes.
    DateTime aOldTime = DateTime.Parse(iOpenStartAt);
    DateTime aNowTime = DateTime.Now;
    TimeSpan aElapsedTime = aNowTime - aOldTime;
    aPastTime = (aElapsedTime.Days * 24 * ONEHOUR) + (aElapsedTime.Hours * ONEHOUR) + aElapsedTime.Minutes;
    // Remaining minutes are the lock time minus elapsed minutes; for example a lock time of 180
    // with 95 minutes elapsed leaves 85.
    m_TotalTime = iLockTime - aPastTime;

    // When time is up, true is returned before any text is written or countdown started, and
    // setContent then shows the chest as ready.
    if (m_TotalTime <= 0) {
      return aTimeOutFlag;
    }

    // The remaining time uses the same hours-and-minutes format as the lock text: 85 gives
    // "1時間25分".
    if (m_TotalTime % ONEHOUR == 0) {
      m_TextTimer.text = (m_TotalTime / ONEHOUR) + "時間";
    } else if (m_TotalTime >= ONEHOUR) {
      m_TextTimer.text = (m_TotalTime / ONEHOUR) + "時間" + (m_TotalTime % ONEHOUR) + "分";
    } else {
      m_TextTimer.text = (m_TotalTime % ONEHOUR) + "分";
    }
    // The cost is per started unit, using integer division: (total / unit + 1) * price. For
    // example, 95 minutes with a 30-minute unit and a price of 10 gives (3 + 1) * 10 = 40. An
    // exact multiple still adds one unit, so 90 minutes gives 40. m_UnlockTime must be non-zero,
    // otherwise the division throws.
    m_TextButton.text = ((m_TotalTime / m_UnlockTime + 1) * m_UnlockUseMoney).ToString();

    // カウントダウンのコルーチンを起動.
    m_CountTimeCoroutine = StartCoroutine(timeCount(ONEHOUR - aElapsedTime.Seconds, changeTimeGoldPoint));
    return false;
  }

  /// <summary>宝箱横のコンテンツのタイマーをカウントダウンさせ、ぐでたまゴールドの値を書き換える.</summary>
  /// <param name="iType">メソッドの用途を判別する為の値.</param>
  private void changeTimeGoldPoint(int iType) {
    // Each tick removes one minute. When m_TotalTime reaches 0 the obtainable mark is shown and
    // the panel is rebuilt with this chest ready, and no further tick is scheduled on that path.
    m_TotalTime--;
    if (m_TotalTime == 0) {
      m_ChangeStatusFlag = true;
      _objectObtainableMark.enabled = true;
      setContent();
      return;
    } else {
      if (m_TotalTime % ONEHOUR == 0) {
        m_TextTimer.text = (m_TotalTime / ONEHOUR) + "時間";
        // The popup timer is kept in step only while a time-saving popup is marked as open.
        if (m_TreasureChestOpen) {
          m_TimeSavingDetailCtrl._textTimer.text = (m_TotalTime / ONEHOUR) + "時間";
        }
      } else if (m_TotalTime >= ONEHOUR) {
        m_TextTimer.text = (m_TotalTime / ONEHOUR) + "時間" + (m_TotalTime % ONEHOUR) + "分";
        if (m_TreasureChestOpen) {
          m_TimeSavingDetailCtrl._textTimer.text
            = (m_TotalTime / ONEHOUR) + "時間" + (m_TotalTime % ONEHOUR) + "分";
        }
      } else {
        m_TextTimer.text = (m_TotalTime % ONEHOUR) + "分";
        if (m_TreasureChestOpen) {
          m_TimeSavingDetailCtrl._textTimer.text = (m_TotalTime % ONEHOUR) + "分";
        }
      }
      // CeilToInt has an int argument here, so the value matches the figure in setTimer.
      m_TextButton.text = Mathf.CeilToInt((m_TotalTime / m_UnlockTime + 1) * m_UnlockUseMoney).ToString();

      if (m_TreasureChestOpen) {
        // The popup's gold figure uses the same formula as the slot button, so the two stay equal.
        m_TimeSavingDetailCtrl._textNecessaryGold.text = Mathf.CeilToInt((m_TotalTime / m_UnlockTime + 1) * m_UnlockUseMoney).ToString();
      }
    }

    // Every later tick waits the full 60, in step with the minute boundary set up by setTimer's
    // first delay.
    m_CountTimeCoroutine = StartCoroutine(timeCount(ONEHOUR, changeTimeGoldPoint));
  }

  /// <summary>画像を非同期に取得する.</summary>
  /// <param name="iTreasureCd">宝箱コード.</param>
  /// <param name="iImageTreasureIcon">image挿入先.</param>
  /// <returns>画像の非同期読み込みが完了するか.</returns>
  private IEnumerator createSprite(string iTreasureCd, Image iImageTreasureIcon) {
    // The sprite is found by combining the image root path with the treasure code; if nothing
    // loads, the asset cast yields null and the image gets no sprite.
    ResourceRequest request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.treasureBoxes.TreasureBoxesImagesRoot, iTreasureCd));
    yield return request;
    // This runs after the load finishes. deleteContent stops the coroutine before a rebuild, so a
    // destroyed image is not written.
    iImageTreasureIcon.sprite = request.asset as Sprite;
  }

  /// <summary>プレハブを生成する.</summary>
  /// <param name="iParentObject">プレハブを置く場所.</param>
  /// <param name="iPrefabObject">プレハブオブジェクト.</param>
  /// <returns>生成したプレハブオブジェクト.</returns>
  public GameObject createPrefab(GameObject iParentObject, GameObject iPrefabObject) {
    // Creates a copy of the prefab under the given parent with zero local position and unit local
    // scale, so each chest sits where the parent layout places it.
    GameObject aTreasureBox = Instantiate(iPrefabObject);
    aTreasureBox.gameObject.transform.SetParent(iParentObject.transform);
    aTreasureBox.gameObject.transform.localPosition = Vector3.zero;
    aTreasureBox.gameObject.transform.localScale = Vector3.one;
    return aTreasureBox;
  }

  /// <summary>初期化時に作った宝箱の一覧を消す.</summary>
  private void deleteContent() {
    // The open button reference is dropped so a rebuild without any ready chest keeps no old
    // button.
    if (m_SaveButton != null) {
      m_SaveButton = null;
    }
    // Sprite coroutines are stopped only when slot objects existed, because each coroutine belongs
    // to a slot made in setContent.
    if (m_SaveChestObjects.Count != 0) {
      foreach (GameObject aChestObject in m_SaveChestObjects) {
        Destroy(aChestObject.gameObject);
      }
      m_SaveChestObjects.Clear();

      // 非同期取得でsetContnet()が呼ばれた場合の停止処理を入れておく
      if (m_ChangeSpriteCoroutine != null) {
        foreach (Coroutine aCoroutineItem in m_ChangeSpriteCoroutine) {
          StopCoroutine(aCoroutineItem);
        }
        m_ChangeSpriteCoroutine.Clear();
      }
    }
  }
  #endregion

  #region Callback_API

  /// <summary>loadTreasureChestData()でAPIの通信が終了し、返却値を保存したタイミングで実行される.</summary>
  /// <param name="ireturn_cd">API通信の成功（0）、失敗（それ以外の数字）を保存する.</param>
  /// <param name="iSvCurrentTime">実際の時刻を取得する.</param>
  /// <param name="iUnlockTime">宝箱の時間を減らすのにかかる時間を保存する.</param>
  /// <param name="iUnlockUseMoney">宝箱の時間を減らすのに必要なぐでたまゴールドの値を保存する.</param>
  private void finishGetTreasureChestAPICallBack(string ireturn_cd, string iSvCurrentTime, int iUnlockTime, int iUnlockUseMoney) {
    // The unit and price must be set before setContent runs, because setTimer and the cost
    // formulas divide by m_UnlockTime; a zero unit throws there.
    m_UnlockTime = iUnlockTime;
    m_UnlockUseMoney = iUnlockUseMoney;

    // コンテンツを生成させる
    setContent();
  }

  /// <summary>saveData()でAPIの通信が終了し、返却値を保存したタイミングで実行される.</summary>
  /// <param name="iApiType">どちらのAPIが終了したのか判別するための値.</param>
  /// <param name="iReturnCd">API通信の成功（0）、失敗（それ以外の数字）を保存する.</param>
  private void finishSaveTreasureChestAPICallBack(int iApiType, int iReturnCd) {
    // A non-zero return code is only logged, and the reload and popups below still run.
    if (iReturnCd != 0) {
      Debug.LogError("API:Error:ReturnCd not 0");
    }
    // トップに戻ってくる取得一覧APIコールバック登録用関数
    StartCoroutine(loadTreasureChestData());
    LoaclPushCtrl.Instance.checkTreasure(new UserDataCtrl().getUser());
    // Type 2 (opened) hides the obtainable mark and shows the rewards, type 1 (time saved) shows
    // the mark, and type 0 leaves the mark as it is.
    if (iApiType == 2) {
      _objectObtainableMark.enabled = false;
      List<TIncentiveItemVEntity> aDataList = this.m_TreasureChestDataCtrl.getIncentiveItemList();
      createTreasureChestOpenDetailPopup(aDataList);
    } else if (iApiType == 1) {
      _objectObtainableMark.enabled = true;
    }
  }

  /// <summary>WebViewのAPI通信が終了したタイミングで実行される.</summary>
  /// <param name="iUrl">表示するURLのtxtファイルを取得するためのURL.</param>
  /// <param name="iWebType">特商法かぐでたまか判別するための値.</param>
  /// <param name="iViewFlag">常時表示フラグ.</param>
  private void finishWebViewAPI(string iUrl, int iWebType, bool iViewFlag) {
    // openStorePopup is passed as the callback so the store popup returns after the web view.
    m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, openStorePopup);
  }

  /// <summary>finishWebViewAPI()でブラウザの画面を立ち上げ終了後、ポップアップとしてチャージポップアップ起動.</summary>
  public void openStorePopup() {
    // OnStorePopup already opens the popup, and open() is then called on it again.
    OnStorePopup();
    m_StorePopup.open();
  }
  #endregion

  #region Animation

  /// <summary>開封時にアニメーションを再生する為のコルーチン.</summary>
  /// <returns>宝箱の種類によってアニメーションが再生.</returns>
  private IEnumerator openTreasureAnimation() {
    AssetBundleLoadAssetOperation request = null;
    // TB002 and TB003 have their own animation; TB001 and any other code play the bronze one.
    switch (m_TreasureType) {
      case "TB001":
      default:
        request = AssetBundleManager.LoadAssetAsync<GameObject>(ResourcePath.home._openTreasureBoxBronze);
        break;
      case "TB002":
        request = AssetBundleManager.LoadAssetAsync<GameObject>(ResourcePath.home._openTreasureBoxSilver);
        break;
      case "TB003":
        request = AssetBundleManager.LoadAssetAsync<GameObject>(ResourcePath.home._openTreasureBoxGold);
        break;
    }
    // The asset bundle load completes before the instance is made, and the animation is placed
    // under this object's grandparent.
    yield return request;
    GameObject aObject = request.GetAsset<GameObject>();
    TreasureAnimationBox = Instantiate(aObject);
    TreasureAnimationBox.name = "TreasureChestOpenAnimation";
    TreasureAnimationBox.gameObject.transform.SetParent(gameObject.transform.parent.parent, false);
    TreasureAnimationBox.gameObject.transform.localScale = Vector3.one;

    var iAnimation = TreasureAnimationBox.GetComponent<FinishAnimationCtrl>();
    // finishTreasureAnimation runs when FinishAnimationCtrl raises onAnimationFinish, and that
    // leads on to the delayed save.
    iAnimation.onAnimationFinish += finishTreasureAnimation;

    RuntimeAnimatorController currentController = TreasureAnimationBox.GetComponent<Animator>().runtimeAnimatorController;
    // Each clip of the controller gets an event at its full length that calls
    // OnFinishAnimationTrigger with the clip's name.
    foreach (AnimationClip clip in currentController.animationClips) {
      AnimationEvent trigger = new AnimationEvent();
      trigger.functionName = "OnFinishAnimationTrigger";
      trigger.stringParameter = clip.name;
      trigger.time = clip.length;
      clip.AddEvent(trigger);
    }
  }

  /// <summary>宝箱開封のアニメーション終了時の処理.</summary>
  private void finishTreasureAnimation() {
    StartCoroutine(closeAnimation());
  }

  /// <summary>宝箱開封のアニメーション終了後に開封の保存APIを実行するコルーチン.</summary>
  /// <returns>アニメーションが終了するのを待つ為の処理.</returns>
  private IEnumerator closeAnimation() {
    //少し待って次のポップアップを表示する
    yield return new WaitForSeconds(1f);
    // Sends the open save with the id and money kept by unlockTreasureBox, and its callback then
    // shows the reward popup.
    StartCoroutine(saveData(m_SaveTreasureBoxId, m_SaveUnlockUseMoney, 2));
  }

  #endregion

  #region ボタン

  /// <summary>
  /// Parameterless callback type for the callbacks field, which OnDisable invokes.
  /// </summary>
  public delegate void HomeSetTimerCountCallback();

  /// <summary>生成している宝箱の種類で分けて時短のポップアップを生成.</summary>
  /// <param name="iData">宝箱のデータ.</param>
  private void onClickBtnTimeSaving(TUserTreasureBoxList iData) {
    //時短で使う金額
    var aUser = new UserDataCtrl().getUser();
    // The balance is read again so the check uses current money and money_free, not the value from
    // the last list load.
    this.m_UserMoney = aUser.money + aUser.money_free;
    // If the balance covers the cost, the countdown is stopped and a type-1 save is sent; if not,
    // the popup is rebuilt with the gold purchase option.
    if (m_UserMoney >= Mathf.CeilToInt((m_TotalTime / m_UnlockTime + 1) * m_UnlockUseMoney)) {
      if (m_CountTimeCoroutine != null) StopCoroutine(m_CountTimeCoroutine);
      unlockTreasureBox(iData.treasure_box_id,
        Mathf.CeilToInt((m_TotalTime / m_UnlockTime + 1) * m_UnlockUseMoney), 1);
    } else {
      createTimeSavingPopup(iData, true);
    }
  }
  #endregion

  private void OnDisable() {
    // Invoked without a null check, so a subscriber must be assigned before this object is
    // disabled.
    this.callbacks.Invoke();

    // Popups made here are destroyed with the panel so they do not stay on screen.
    if (m_TimeSavingContentPopup != null) {
      Destroy(m_TimeSavingContentPopup.gameObject);
    }
    if (m_GetTreasureChestContentPopup != null) {
      Destroy(m_GetTreasureChestContentPopup.gameObject);
    }
  }

  private void OnApplicationPause(bool iPauseStatus) {
    // アプリバックグラウンド復帰した場合に画面の表示を更新する.
    if (iPauseStatus == false) {
      // On resume, setContent stops the old countdown and setTimer works out the remaining minutes
      // from the clock again, so time spent in the background is counted.
      setContent();
    }
  }
}
