/*
 * Drives a map's stage-select screen. It loads user, stage, item and shop data, groups the map's
 * stages into area pages, places pooled stage buttons for one page, and slides between pages with
 * an animation. onInitialize picks the start page and then plays an area-release animation, plays
 * an end-of-event animation, or just shows the page. m_CurrentAreaIdx, m_StageLookup and the star
 * counts are written by these steps and read by the paging, lock and unlock code. Tapping a stage
 * goes through a boost panel, an optional confirmation, an expired-event check, an optional reward
 * movie and AP use before the stage scene loads, and StageInfo carries the chosen stage across
 * scenes.
 */
using AssetBundles;
using VALVINOR;
using BR.Easing;
using VALVINOR.SoundManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

// ステージ選択画面
public class Sc10SelectStage : SceneBase {

    /// <summary>
    /// Area image on screen. During a page slide it moves out, and afterwards it takes over the
    /// sprite that was loaded into m_NextAreaImage.
    /// </summary>
    [HeaderAttribute("UI")]
    [SerializeField]
    private Image m_AreaImage;

    /// <summary>
    /// Second layer that is enabled only while showAreaStageAsync slides a new page in. When the
    /// slide ends, its sprite is cleared and the image is disabled again.
    /// </summary>
    [SerializeField]
    private Image m_NextAreaImage;

    [SerializeField]
    private RectTransform m_AreaProgressParent;

    [SerializeField]
    private Text m_AreaProgress;

    [SerializeField]
    private RectTransform m_StageButtonsParent;

    /// <summary>
    /// Lock button that setAreaLock places at the area's mark. onInitialize may attach
    /// openAreaUnlockPanel to its click; otherwise its Button component is disabled.
    /// </summary>
    [SerializeField]
    private Button m_AreaLock;

    /// <summary>
    /// Plays the "UnlockArea" state in releaseAreaAsync. It is shown in place of m_AreaLock only
    /// while that state runs.
    /// </summary>
    [SerializeField]
    private Animator m_UnlockAreaAnimation;

    [SerializeField]
    private RectTransform m_UnlockAreaAnimationImage;

    /// <summary>
    /// Shown by setAreaLock only when the page's last stage has area_lock_type "9".
    /// </summary>
    [SerializeField]
    private ParticleSystem m_HideSmoke;

    /// <summary>
    /// Pointer image whose sprite is the user's avatar. setCurrentPosition lines it up under the
    /// current stage button and then moves it under m_CurrentPointParent.
    /// </summary>
    [SerializeField]
    private RectTransform m_CurrentPoint;

    [SerializeField]
    private RectTransform m_CurrentPointParent;

    [SerializeField]
    private Button m_ToPrev;

    [SerializeField]
    private Button m_ToNext;

    [SerializeField]
    private Button m_SelectAvatarButton;

    /// <summary>
    /// Shown only on event maps. onInitialize places it on the active stage button with the highest
    /// stage_no.
    /// </summary>
    [SerializeField]
    private ClearAllEventStageCtrl m_ClearAllEventStage;

    /// <summary>
    /// These inspector switches act only when AppCtrl.isDebugMode is set. onInitialize ORs the
    /// flags into StageInfo, so they can turn a flag on but never off.
    /// </summary>
    [HeaderAttribute("Debugs")]
    [SerializeField]
    private bool m_UseForceReleaseArea = false;

    [SerializeField]
    private bool m_IsEventMap = false;

    /// <summary>
    /// In debug mode this replaces StageInfo._mapId with m_MapId, raised to at least 1.
    /// </summary>
    [SerializeField]
    private bool m_UseDebugMapId = false;
    [SerializeField]
    private int m_MapId;

    /// <summary>
    /// Index into m_StageLookup, i.e. a page number starting at 0; it is not an area_id.
    /// </summary>
    private int m_CurrentAreaIdx;
    /// <summary>
    /// Stars earned on the shown page and that page's maximum of 3 per stage. Both are set by
    /// showAreaStage and handed to the area unlock panel.
    /// </summary>
    private int m_StarCount;
    private int m_TotalStarCount;
    /// <summary>
    /// Map stages grouped by area_id, one group per page. Groups keep the order in which their
    /// first stage appears in the list returned by getMapStageList.
    /// </summary>
    private IGrouping<int, MStageVEntity>[] m_StageLookup;
    /// <summary>
    /// Boost products loaded in onInitialize; openBuyBoostPanel finds a product here by its id.
    /// </summary>
    private List<MShopBoostItemVEntity> m_Products;

    /// <summary>
    /// 全てのプレハブ
    /// </summary>
    private GameObject m_ResPopup;
    /// <summary>
    /// Every stage button ever created; inactive entries are free for reuse. The list is null until
    /// getFreeStageButton first runs.
    /// </summary>
    private List<GameObject> m_StageButtonPool;
    /// <summary>
    /// These prefab fields are assigned once in loadResourcesAsync and stay null until it finishes.
    /// </summary>
    private GameObject m_ResStageButton;
    private GameObject m_ResSelectBoostPanel;
    private GameObject m_ResSelectAvatarPanel;
    private GameObject m_ResSelectAvatarButton;
    private GameObject m_ResAreaUnlockPanel;
    private GameObject m_ResBuyAPPanel;
    private GameObject m_ResWarningOverCapacityPanel;

    // ガチャの表示時も使用するためオブジェクトを作成しておく
    private GameObject m_BuyDetail;
    private GameObject m_StoreDetail;
    /// <summary>
    /// Holds the most recently built store popup; OnStorePopup replaces it on every call.
    /// </summary>
    private CommonDGPopupCtrl m_StorePopup;
    private StorePopupCtrl m_StorePopupCtrl;
    /// <summary>
    /// Both properties fetch the singleton on each access instead of caching it.
    /// </summary>
    private SceneCtrl sceneCtrl { get { return SceneCtrl.GetInstance(); } }
    private AppSceneManager sceneApp { get { return AppSceneManager.GetInstance(); } }

    // 初期化.
    override protected IEnumerator onInitialize() {
        // The debug overrides must run before any load, because the map id and event flag set here
        // drive loadStageDataAsync and initializeAreaList.
        if (AppCtrl.isDebugMode) {
            StageInfo._hasReleasedArea = StageInfo._hasReleasedArea || this.m_UseForceReleaseArea;
            StageInfo._isEventMap = StageInfo._isEventMap || this.m_IsEventMap;
            if (this.m_UseDebugMapId) {
                StageInfo._mapId = Mathf.Max(this.m_MapId, 1);
            }
        }
        // セレクトへのリターンは最初ではない
        sceneCtrl._isFirst = false;

        // The loads run one after another: user data, then the map's stage data (normal or event),
        // then item data, then the shop list, which needs the user's id. The boost product list is
        // read only after the shop load.
        yield return new SelectStageDataCtrl().loadUserDataAsyc();
        yield return new SelectStageDataCtrl().loadStageDataAsync(StageInfo._isEventMap);
        yield return new ItemDataCtrl().loadAsync();
        yield return ShopItemDataCtrl.Instance.loadAsync(new UserDataCtrl().getUser().user_id, false);
        this.m_Products = ShopItemDataCtrl.Instance.getBoostItemList();       
        // Prefabs must be loaded before initializeAreaList, because showAreaStage instantiates
        // m_ResStageButton.
        yield return loadResourcesAsync();
        yield return reloadAvatarImageAsync(new UserDataCtrl().getUser().avatar_cd);
        
        // イベントマップを選択している場合, エリア解放UIは関係ない
        this.m_AreaLock.gameObject.SetActive(!StageInfo._isEventMap);

        // Builds m_StageLookup, draws the chosen page's buttons and wires the paging buttons.
        // Everything below reads the index chosen here.
        initializeAreaList(); // ここで CurrentAreaIndex を決定

        this.m_ClearAllEventStage.gameObject.SetActive(StageInfo._isEventMap);
        // エリア解放アニメーションは非表示
        this.m_UnlockAreaAnimation.gameObject.SetActive(false);

        // ClearAllEventStage は, 最新のステージボタンの上に生成
        this.m_ClearAllEventStage.transform.position = getLatestStageButton().transform.position;

        // The page's last stage drives the choice below. The page is shown without animation when
        // the tutorial is not at TT204 and either a non-event page ends with lock type "9" or
        // StageInfo._hasReleasedArea is false. Otherwise the code falls through to the animated
        // path.
        var stages = this.m_StageLookup[this.m_CurrentAreaIdx].ToArray();
        var latestStage = stages[stages.Length - 1];
        // ※チュートリアルのときはエリア開放演出オフ
        if (!(sceneCtrl._isTutorial && sceneCtrl._currentTutorialCd.Equals("TT204"))) {
            // エリア開放演出を行う条件
            if ((!StageInfo._isEventMap && latestStage.area_lock_type.Equals("9")) || !StageInfo._hasReleasedArea) {
                // カレントエリアの画像を読み込む
                yield return loadAreaImageAsync(this.m_CurrentAreaIdx, this.m_AreaImage);
                // エリア解放するとき
                if (!latestStage.area_lock_type.Equals("9") && !StageInfo._isEventMap && canOpenAreaUnlockPanel()) {
                    // エリア解放ボタンを押したとき, ダイアログを開く
                    this.m_AreaLock.onClick.AddListener(openAreaUnlockPanel);
                }
                else {
                    // 非アクティブ化
                    this.m_AreaLock.enabled = false;
                }
                // 表示
                sceneCtrl._sharedUI.setEnable(true);
                // Initialization ends here, so the index chosen by initializeAreaList stays as it
                // is and no animation runs. In this branch the lock is clickable only on a
                // non-event page whose last stage is not "9" and which passes
                // canOpenAreaUnlockPanel.
                yield break;
            }
        }
        // エリア解放演出はしないので, CurrentAreaIndex を戻す
        this.m_CurrentAreaIdx = Mathf.Clamp(this.m_CurrentAreaIdx - 1, 0, this.m_StageLookup.Length - 1);
        // カレントエリアの画像を読み込む
        yield return loadAreaImageAsync(this.m_CurrentAreaIdx, this.m_AreaImage);
        // At this point the index has been stepped back one page, and page 0 stays 0.
        // releaseAreaAsync moves it forward again, while the event branch keeps the stepped-back
        // index. Example: with three pages and index 2, the animation starts on page 1 and ends on
        // page 2.
        if (StageInfo._isEventMap) {
            // イベント終了演出
            StartCoroutine(clearAllEventStageAsync());
        }
        else {
            // The shared UI stays disabled until releaseAreaAsync finishes and turns it back on.
            this.m_AreaLock.enabled = false;
            // 表示
            sceneCtrl._sharedUI.setEnable(false);
            // エリア解放演出
            StartCoroutine(releaseAreaAsync());
        }
    }

    // BGMを再生
    override protected void playBGM() {
        if (!StageInfo._isEventMap) {
            SoundManager.GetInstance().playBGM(ResourcePath.audio._bgm._selectDefaultStage);
        }
        else {
            SoundManager.GetInstance().playBGM(ResourcePath.audio._bgm._selectEventStage);
        }
    }

    // イベント演出を再生する
    // エリアには入れないようにステージIDを失くす
    private IEnumerator clearAllEventStageAsync() {
        // With the flag cleared, a later onInitialize takes the branch that shows the page without
        // animation.
        StageInfo._hasReleasedArea = false;

        // The pointer, progress and avatar button are hidden while the event animation plays, and
        // are shown again when it ends. The animation receives the pointer's avatar sprite.
        this.m_CurrentPoint.gameObject.SetActive(false);
        this.m_AreaProgressParent.gameObject.SetActive(false);
        this.m_SelectAvatarButton.gameObject.SetActive(false);

        yield return this.m_ClearAllEventStage.playAsync(this.m_CurrentPoint.GetComponent<Image>().sprite);

        this.m_SelectAvatarButton.gameObject.SetActive(true);
        this.m_AreaProgressParent.gameObject.SetActive(true);
        this.m_CurrentPoint.gameObject.SetActive(true);
    }

    // 最新のステージボタンを探す
    // 未クリアステージの一つ前を返す
    private StageButtonCtrl getLatestStageButton() {

        // Picks the active pooled button with the highest stage_no. Inactive buttons belong to no
        // page and are skipped. Returns null when no button is active.
        StageButtonCtrl latest = null;
        var buttons = this.m_StageButtonPool.Select(arg => arg.GetComponent<StageButtonCtrl>());
        foreach (var button in buttons) {

            if (button == null || !button.gameObject.activeSelf) continue;
            if (latest == null || latest._entity.stage_no < button._entity.stage_no) {
                latest = button;
            }
        }
        
        return latest;
    }

    // エリア解放演出
    private IEnumerator releaseAreaAsync() {

        // 開放するエリアを表示
        showAreaStage(this.m_CurrentAreaIdx);
        // Draws the page that is about to be unlocked so the pointer, lock, progress and back
        // label are set. It then hides that page's stage buttons, leaving only the lock animation.
        resetStageButtons();
        // 開放するエリアのロックを閉じる座標を設定
        setAreaLock(this.m_CurrentAreaIdx);

        /*
         *  演出に必要なゲームオブジェクトの準備
         *  AreaLockは非表示に, 代わりにアニメーション用のAnimatorを表示
         *  ロック画像はAnimatorの座標に
         *  他のGUIも不要なら非表示に
         */

        this.m_UnlockAreaAnimationImage.transform.position = this.m_AreaLock.transform.position;
        // The animator takes the lock's place at the same position.
        this.m_UnlockAreaAnimation.gameObject.SetActive(true);
        this.m_AreaLock.gameObject.SetActive(false);

        // Hiding the paging buttons here is undone by resetPagingButtonInteractable at the end of
        // showAreaStageAsync.
        this.m_SelectAvatarButton.gameObject.SetActive(false);
        this.m_AreaProgressParent.gameObject.SetActive(false);
        this.m_ToPrev.gameObject.SetActive(false);
        this.m_ToNext.gameObject.SetActive(false);

        // SE再生
        SoundManager.GetInstance().playSE(ResourcePath.audio._se._releaseArea);

        // エリア解放アニメーションを再生
        m_UnlockAreaAnimation.Play("UnlockArea");

        // アニメーションが終了するまで待つ
        yield return null;
        // One frame is yielded first so the animator has entered the state. The loop then waits
        // while "UnlockArea" is the current state or the one being transitioned to, so it ends
        // only after that state has been left.
        while (m_UnlockAreaAnimation.GetCurrentAnimatorStateInfo(0).IsName("UnlockArea")
            || m_UnlockAreaAnimation.GetNextAnimatorStateInfo(0).IsName("UnlockArea")) {
            yield return null;
        }

        m_UnlockAreaAnimation.gameObject.SetActive(false);

        // インデックスを進める
        this.m_CurrentAreaIdx++;
        // 新しいエリアを表示
        yield return showAreaStageAsync(this.m_CurrentAreaIdx, true);

        // After the slide to the next page, the progress and avatar button return. The lock stays
        // as showAreaStage set it, but its Button component is disabled.
        this.m_AreaProgressParent.gameObject.SetActive(true);
        this.m_SelectAvatarButton.gameObject.SetActive(true);
        this.m_AreaLock.enabled = false;

        // エリア開放演出は最初の一回だけ
        StageInfo._hasReleasedArea = false;

        // チュートリアル時
        if (sceneCtrl._isTutorial && sceneCtrl._currentTutorialCd.Equals("TT204")) {
            // In tutorial TT204, the tutorial continues only after the animation.
            sceneCtrl._tutorial.callPlay();
        }

        // Turns back on the shared UI that onInitialize disabled before starting this coroutine.
        sceneCtrl._sharedUI.setEnable(true);
    }

    // エリア画像を読み込む
    private IEnumerator loadAreaImageAsync(int iAreaIdx, Image iTarget) {

        // The area id is the group key of page iAreaIdx. The sprite name combines the map's map_cd
        // with the 1-based page number padded to three digits; for example, map_cd 3 and page
        // index 0 give "Stage_3_001".
        var dataCtrl = new SelectStageDataCtrl();
        int areaId = this.m_StageLookup.ToArray()[iAreaIdx].Key;
        var map = dataCtrl.getAreaMap(areaId);
        string imageName = string.Format("Stage_{0:G}_{1:000}", map.map_cd, iAreaIdx + 1);

        var request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.selectStage._areaImagesRoot, imageName));
        yield return request;

        // The target Image gets whatever GetAsset returns once the request is done.
        iTarget.sprite = request.GetAsset<Sprite>();
    }


    // Load resources of prefab.
    private IEnumerator loadResourcesAsync() {

        // Each asset is registered under a key equal to the name of the field it fills, and the
        // fields are read back by the same keys after waitLoadAsync. A field whose key is never
        // read back stays unassigned.
        var requests = new MultiResourceRequest();

        requests.Add<GameObject>("m_ResPopup", ResourcePath.popup._commonDG);
        requests.Add<GameObject>("m_ResSelectBoostPanel", ResourcePath.selectStage._selectBoostPanel);
        requests.Add<GameObject>("m_ResStageButton", ResourcePath.selectStage._btnStage);
        requests.Add<GameObject>("m_ResSelectAvatarPanel", ResourcePath.selectStage._selectAvatarPanel);
        requests.Add<GameObject>("m_ResSelectAvatarButton", ResourcePath.selectStage._selectAvatarButton);
        requests.Add<GameObject>("m_ResAreaUnlockPanel", ResourcePath.selectStage._areaUnlockPanel);
        requests.Add<GameObject>("m_BuyDetail", ResourcePath.shop._buyDetail);
        requests.Add<GameObject>("m_StoreDetail", ResourcePath.shop._storeDetail);
        requests.Add<GameObject>("m_ResBuyAPPanel", ResourcePath.selectStage._buyAPPanel);
        requests.Add<GameObject>("m_ResWarningOverCapacityPanel", ResourcePath.selectStage._warningOverCapacityPanel);

        yield return requests.waitLoadAsync();

        // The "as GameObject" cast yields null instead of throwing when a loaded asset is not a
        // GameObject.
        this.m_ResPopup = requests["m_ResPopup"].asset as GameObject;
        this.m_ResSelectBoostPanel = requests["m_ResSelectBoostPanel"].asset as GameObject;
        this.m_ResStageButton = requests["m_ResStageButton"].asset as GameObject;
        this.m_ResSelectAvatarPanel = requests["m_ResSelectAvatarPanel"].asset as GameObject;
        this.m_ResSelectAvatarButton = requests["m_ResSelectAvatarButton"].asset as GameObject;
        this.m_ResAreaUnlockPanel = requests["m_ResAreaUnlockPanel"].asset as GameObject;
        this.m_BuyDetail = requests["m_BuyDetail"].asset as GameObject;
        this.m_StoreDetail = requests["m_StoreDetail"].asset as GameObject;
        this.m_ResBuyAPPanel = requests["m_ResBuyAPPanel"].asset as GameObject;
        this.m_ResWarningOverCapacityPanel = requests["m_ResWarningOverCapacityPanel"].asset as GameObject;
    }

    // 選択中のアバターを読み込む
    private IEnumerator reloadAvatarImageAsync(string iAvatarCd) {
        // The avatar code is used as the file name under the avatar image root. The loaded sprite
        // replaces the pointer's sprite.
        var request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.avatar._avatarImagesRoot, iAvatarCd));
        yield return request;
        this.m_CurrentPoint.GetComponent<Image>().sprite = request.GetAsset<Sprite>();
    }

    // ステージ・エリアのリストを初期化
    private IEnumerator loadStageLookupAsync(bool iReloadData) {
        // Rebuilds m_StageLookup the same way initializeAreaList does, reloading stage data first
        // when asked. It does not change the page index, the buttons or the paging handlers.
        var dataCtrl = new SelectStageDataCtrl();
        if (iReloadData) {
            yield return dataCtrl.loadStageDataAsync(StageInfo._isEventMap);
        }
        // A map id of 0 or below is treated as map 1.
        int mapId = Mathf.Max(StageInfo._mapId, 1);
        List<MStageVEntity> mapStages = dataCtrl.getMapStageList(mapId);
        this.m_StageLookup = mapStages.ToLookup(arg => arg.area_id).ToArray();
    }

    // エリアリストを初期化
    private void initializeAreaList() {

        // Called once from onInitialize. Each call adds the paging listeners again.
        var dataCtrl = new SelectStageDataCtrl();
        // 選択中のマップの全ステージ情報を取得
        int mapId = Mathf.Max(StageInfo._mapId, 1);
        List<MStageVEntity> mapStages = dataCtrl.getMapStageList(mapId);

        // エリアIDで辞書化
        this.m_StageLookup = mapStages.ToLookup(arg => arg.area_id).ToArray();

        // Page 0 is the fallback for both branches. In the normal branch, each page that is
        // unlocked or has three stars on every stage moves the index to the page after it, clamped
        // to the last page. Example: with four pages where pages 0 and 1 qualify, the index
        // becomes 2; if all four qualify, it stays at 3.
        int stagePageIdx = 0;

        // ステージを選んで戻ってきたとき
        if (StageInfo._isSelectClearedStage) {
            // ステージを探す
            for (int i = 0; i < this.m_StageLookup.Length; i++) {
                // After returning from a cleared stage, the page that contains StageInfo._stageId
                // becomes current. A match on page 0 leaves the index at 0, which the outer break
                // cannot tell apart from no match, so the scan continues over later pages.
                for (int j = 0; j < this.m_StageLookup.ToArray()[i].ToArray().Length; j++) {
                    // クリアステージだったら
                    if (this.m_StageLookup.ToArray()[i].ToArray()[j].stage_id == StageInfo._stageId) {
                        stagePageIdx = i;  // セレクトページを更新
                        break;
                    }
                }
                // ページインデックスが0より大きければ（1ページ目以外なら）そこでブレーク
                if (stagePageIdx > 0) break;
            }
        }
        // 通常の場合
        else {
            // クリアエリアを探して次のページに更新
            for (int i = 0; i < this.m_StageLookup.Length; i++) {
                // そのページがクリアしているページか解放中のページならば次ページへ
                if (this.isUnlockedArea(i) || this.isClearedAll(i, true)) {
                    // 次のページ..(1)同じページ数の場合, 次のページが存在しない
                    // ......(2)全クリアでない場合はnextボタンを押せない！
                    stagePageIdx = Mathf.Clamp(i + 1, 0, this.m_StageLookup.Count() - 1);
                }
            }
        }

        // 解放してあるエリアの中の最新ページを渡す
        this.m_CurrentAreaIdx = stagePageIdx;
        // 最新のページのステージを表示
        showAreaStage(this.m_CurrentAreaIdx);

        // ページ切り替えボタンのイベント
        this.m_ToPrev.onClick.AddListener(toPrevArea);
        this.m_ToNext.onClick.AddListener(toNextArea);

        // Sets Prev and Next for the start page.
        resetPagingButtonInteractable();
    }

    // 全てのステージをクリアしているか
    private bool isClearedAll(int iAreaIdx, bool iNeedFullStars) {
        var dataCtrl = new SelectStageDataCtrl();
        var stages = this.m_StageLookup[iAreaIdx].ToArray();
        var userStages = dataCtrl.getUserStageList();
        // 全ステージがクリアされているか
        bool cleared = true;
        // A stage with no user record, or with fewer than min stars, fails the page. min is 3 when
        // full stars are required and 1 otherwise. Records are looked up in the user's full stage
        // list.
        int min = iNeedFullStars ? 3 : 1;
        for (int i = 0; i < stages.Length; i++) {
            var userStage = userStages.Where(arg => arg.stage_id.Equals(stages[i].stage_id)).FirstOrDefault();
            // 操作中ユーザが開放していない, もしくは星の数が足りない
            if (userStage == null || userStage.clear_star_num < min) {
                cleared = false;
                break;
            }
        }
        return cleared;
    }

    // エリアが解放されているか
    private bool isUnlockedArea(int iAreaIdx) {
        // 要求値が Length を超えていれば false を返却
        if (this.m_StageLookup.Count() <= iAreaIdx) return false;

        // Only the first stage's area_id is used, since every stage in a group shares it. The page
        // counts as unlocked only when a user area record exists with area_lock_state "0".
        var dataCtrl = new SelectStageDataCtrl();
        var stages = this.m_StageLookup[iAreaIdx].ToArray();
        var userAreas = dataCtrl.getAreaList();
        // カレントユーザが開放したエリアのデータを探す
        var userArea = userAreas.Where(arg => arg.area_id.Equals(stages[0].area_id)).FirstOrDefault();
        // 存在するかつ開放済みの場合
        if (userArea != null && userArea.area_lock_state.Equals("0")) {
            return true;
        }
        return false;
    }

    // エリアロックを開く座標とヒドゥンスモークの可否を処理
    private void setAreaLock(int iAreaIdx) {
        // Uses the same user-area lookup as isUnlockedArea. When no record exists, the error is
        // logged and the lock and smoke keep their previous position and state.
        var dataCtrl = new SelectStageDataCtrl();
        var stages = this.m_StageLookup[iAreaIdx].ToArray();
        var userAreas = dataCtrl.getAreaList();
        // カレントユーザが開放したエリアのデータを探す
        var userArea = userAreas.Where(arg => arg.area_id.Equals(stages[0].area_id)).FirstOrDefault();

        // エリアが存在しない場合
        if (userArea == null) {
            Debug.LogError("Error! : Has no area data");
            return;
        }

        // area_mark_x and area_mark_y are viewport coordinates from 0 to 1 across the screen, and
        // z 10 is the distance in front of the UI camera. For example, (0.5, 0.5) puts the lock at
        // the screen centre.
        Vector3 position = new Vector3(userArea.area_mark_x, userArea.area_mark_y, 10.0f);
        position = sceneCtrl._uiCamera.ViewportToWorldPoint(position);

        // エリアロック表示位置を決定
        this.m_AreaLock.transform.position = position;

        // 最後のステージの area_lock_type が "9" ならヒドゥンスモーク
        this.m_HideSmoke.gameObject.SetActive(stages[stages.Length - 1].area_lock_type.Equals("9"));
    }

    // 前のエリアを表示
    private void toPrevArea() {
        // The index changes before the slide starts. StartCoroutine runs showAreaStageAsync up to
        // its first yield, so the paging buttons disappear in the same frame. Staying in range
        // relies on resetPagingButtonInteractable hiding Prev on page 0 and Next on the last page.
        this.m_CurrentAreaIdx--;
        StartCoroutine(showAreaStageAsync(this.m_CurrentAreaIdx, false));
    }

    // 次のエリアを表示
    private void toNextArea() {
        // The true flag makes the new page arrive from the side opposite to toPrevArea.
        this.m_CurrentAreaIdx++;
        StartCoroutine(showAreaStageAsync(this.m_CurrentAreaIdx, true));
    }

    // ページボタンを適切に選択可能 or 非表示に設定
    private void resetPagingButtonInteractable() {

        // 1ページ目はPrevを非表示
        this.m_ToPrev.gameObject.SetActive(this.m_CurrentAreaIdx > 0);
        // カレントエリアが解放済みで, 次のエリアが存在して, 選んだエリアが解放済みの場合
        this.m_ToNext.gameObject.SetActive(this.m_CurrentAreaIdx < this.m_StageLookup.Length - 1
                                         && this.isUnlockedArea(this.m_CurrentAreaIdx)
                                         && this.isClearedAll(this.m_CurrentAreaIdx, false));

        // ActiveのままInteractableを切り替えるとOnCancelイベントが呼ばれるので
        this.m_ToPrev.interactable = this.m_CurrentAreaIdx > 0;
        // Next uses the same three conditions for visibility and interactability: a later page
        // exists, the current page is unlocked, and every stage on it has at least one star. For
        // example, a page with one unplayed stage keeps Next hidden.
        this.m_ToNext.interactable = 
            this.m_CurrentAreaIdx < this.m_StageLookup.Length - 1 &&
            this.isUnlockedArea(this.m_CurrentAreaIdx) &&
            this.isClearedAll(this.m_CurrentAreaIdx, false);
    }
    
    // 指定したエリアを表示（アニメーション付き）
    IEnumerator showAreaStageAsync(int iAreaIdx, bool iToNext) {

        // ページ切り替え中はボタンを表示させない
        this.m_ToPrev.gameObject.SetActive(false);
        // All page controls stay hidden for the whole slide, and the old stage buttons are cleared
        // before the new image loads.
        this.m_ToNext.gameObject.SetActive(false);
        this.m_AreaLock.gameObject.SetActive(false);
        this.m_CurrentPoint.gameObject.SetActive(false);
        
        resetStageButtons();

        // ページ切り替え先のエリア画像を取得
        yield return loadAreaImageAsync(iAreaIdx, this.m_NextAreaImage);

        // Canvas height in canvas units, i.e. one full page height. For example, 1920 pixels at
        // scale factor 1.5 give 1280.
        float height = this.m_AreaImage.canvas.pixelRect.height / this.m_AreaImage.canvas.scaleFactor;

        // 切り替え時間と元居た座標
        float totalTime = 0.6f;
        // The direction is -1 for next and +1 for previous and applies to both images. The new
        // image always sits exactly one height from the current one, so the two pages move as a
        // single strip.
        float moveDir = iToNext ? -1.0f : 1.0f;

        // 切り替え先のレイヤーを表示
        this.m_NextAreaImage.enabled = true;

        // 時間を超過するまでループ
        for (float time = 0; time < totalTime; time += Time.deltaTime) {
            // 現在のレイヤーが上に抜けていく
            this.m_AreaImage.rectTransform.anchoredPosition = 
                Vector2.up * Easing.OutQuart(time, totalTime, height, 0.0f) * moveDir;
            // 切り替え先のレイヤーが上から来る
            this.m_NextAreaImage.rectTransform.anchoredPosition = 
                Vector2.up * (Easing.OutQuart(time, totalTime, height, 0.0f) - height) * moveDir;

            yield return null;
        }

        // The loop can stop short of its end value, so the final state is set directly: the new
        // sprite moves to the main image and both positions return to zero.
        this.m_AreaImage.sprite = this.m_NextAreaImage.sprite;
        // 切り替え先レイヤーを非表示に
        this.m_NextAreaImage.sprite = null;
        // 座標は元に戻す
        this.m_AreaImage.rectTransform.anchoredPosition = Vector2.zero;
        this.m_NextAreaImage.enabled = false;

        // 現在地を示す画像を表示
        this.m_CurrentPoint.gameObject.SetActive(true);

        // エリア内のステージを表示
        showAreaStage(iAreaIdx);

        // The buttons, pointer, lock, progress and paging are rebuilt for the new page only after
        // the slide.
        resetPagingButtonInteractable();
    }

    // ステージボタンを設置するメソッド
    void showAreaStage(int iAreaIdx) {

        var stages = this.m_StageLookup.ToArray()[iAreaIdx].ToArray();
        var dataCtrl = new SelectStageDataCtrl();
        // Only this area's user stage records are fetched; the record count decides which button
        // becomes Current.
        var userStages = dataCtrl.getUserStageList(stages[0].area_id);

        // ボタンが設置された場所を指し示す損適
        int currentPointIndex = 0;

        // Each stage gives at most 3 stars, so 8 stages give 24.
        m_TotalStarCount = stages.Length * 3;
        m_StarCount = 0;

        // クリアボタンは1個, 次ボタンは最大1個, まだ遊んでないボタンは無限
        RectTransform targetCurrent = null;
        RectTransform targetNext = null;
        RectTransform targetLast = null;
        // 複数のステージが 9 である可能性
        // 先にグループ化すれば柔軟に対処できる
        // グループ化して, ユーザーステージと照らし合わせる

        for (int i = 0; i < stages.Length; i++) {

            // A button's type depends on its index as well as on its record. The stage at index
            // (record count - 1) becomes Current, earlier stages with records become Backwards,
            // and stages without a record become Forwards, which are selectable only in debug
            // mode. Example: 5 stages with 3 records give Backwards for 0 and 1, Current for 2,
            // and Forwards for 3 and 4.
            var userStage = userStages.Where(arg => arg.stage_id == stages[i].stage_id).FirstOrDefault();
            // The mark is converted from viewport coordinates to a world point, as in setAreaLock.
            Vector3 position = new Vector3(stages[i].stage_mark_x, stages[i].stage_mark_y, 10.0f);
            position = sceneCtrl._uiCamera.ViewportToWorldPoint(position);
            // クリア済み
            if (userStage != null) {
                this.m_StarCount += userStage.clear_star_num;
                // 最後のステージ
                if (i == userStages.Count() - 1) {
                    targetCurrent = createStageButton(stages[i], StageButtonType.Current, userStage.clear_star_num, userStage.clear_num, true, position);
                    currentPointIndex = i;
                }
                else {
                    // targetNext is always the latest Backwards button, and targetLast is the one
                    // created before it. In the example above, they are the buttons of stages 1
                    // and 0.
                    targetLast = targetNext;
                    targetNext = createStageButton(stages[i], StageButtonType.Backwards, userStage.clear_star_num, userStage.clear_num, true, position);
                }
            }
            // 未クリア
            else {
                createStageButton(stages[i], StageButtonType.Forwards, 0, 0, AppCtrl.isDebugMode, position);
            }
        }

        // Without a Current button, the latest Backwards button carries the pointer.
        if (targetCurrent == null) {
            targetCurrent = targetNext;
        }
        
        // The pointer is flipped when the current button lies to the right of targetLast. With no
        // targetLast, both x values are equal and the pointer is not flipped.
        float lastX = targetCurrent.position.x;
        float nextX = targetLast != null ? targetLast.position.x : lastX;
        bool isLeft = lastX > nextX;
        setCurrentPosition(targetCurrent, isLeft);

        // チュートリアルの演出はエリア開放から
        if (sceneCtrl._isTutorial && sceneCtrl._currentTutorialCd.Equals("TT003")) {
            // In tutorial TT003, the stage id is taken from the user record at the current
            // button's page index. The pointer is moved under the tutorial element after
            // setCurrentPosition has placed it.
            StageInfo._stageId = userStages[currentPointIndex].stage_id;

            var component = targetCurrent.gameObject.AddComponent<TutorialElement>();
            component._tutorialCd = sceneCtrl._currentTutorialCd;

            // 表示位置を子要素に
            this.m_CurrentPoint.SetParent(component._rectTransform);
        }

        // The lock is shown when the last stage has lock type "9" or the page is not unlocked, and
        // setAreaLock then positions it.
        bool isUnlocked = isUnlockedArea(iAreaIdx);
        // 最後のステージが解放物SP, もしくは正式解放してないとき
        this.m_AreaLock.gameObject.SetActive(stages[stages.Length - 1].area_lock_type.Equals("9") || !isUnlocked);
        // 鍵の表示座標
        setAreaLock(iAreaIdx);

        setAreaProgress(this.m_StarCount, this.m_TotalStarCount);

        // The back button is labelled with this area's name.
        var area = new SelectStageDataCtrl().getArea(stages[0].area_id);
        sceneCtrl._sharedUI._backButtonCtrl.setBackScene(area.area_name);
    }

    void setAreaProgress(int iStarCount, int iTotalStarCount) {
        // For example, 7 of 24 stars shows "7/24".
        this.m_AreaProgress.text = string.Format("{0:0}/{1:0}", iStarCount, iTotalStarCount);
    }

    // カレントポイントを設定
    void setCurrentPosition(RectTransform iParent, bool iIsLeft) {

        // カレントポイントを親の子に
        if (iParent != null) {
            // Parenting with worldPositionStays false makes the offset below apply in the button's
            // space, 40 units down.
            this.m_CurrentPoint.SetParent(iParent, false);
        }

        this.m_CurrentPoint.anchoredPosition = new Vector3(0.0f, -40.0f);
        // An x scale of -1 mirrors the pointer horizontally.
        if (iIsLeft) {
            this.m_CurrentPoint.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
        }
        else {
            this.m_CurrentPoint.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        // SetParent keeps the world position by default, so the pointer stays under the button
        // without being its child. It is therefore not hidden when the button is deactivated.
        this.m_CurrentPoint.SetParent(this.m_CurrentPointParent);
    }

    // ステージボタンを生成
    RectTransform createStageButton(MStageVEntity iEntity, StageButtonType iType, int iStarCount, int iClearCount, bool iIsSelectable, Vector3 iPoint) {
        // プーリングからフリーキャラを探す
        var button = getFreeStageButton();
        // A new button gets its click handler only once, when it is created, and the handler
        // captures its StageButtonCtrl. setData below refreshes _entity each time the button is
        // reused, so the handler reads the stage that is shown now.
        if (button == null) {
            // 追加
            button = Instantiate(this.m_ResStageButton);
            var buttonCtrl = button.GetComponent<StageButtonCtrl>();
            buttonCtrl.setClickedEvent(() => {
                // クリックされたら
                this.onClickStageButton(buttonCtrl);
            });
            this.m_StageButtonPool.Add(button);
        }

        button.SetActive(true);
        Transform trans = button.transform;
        // The button is parented without keeping its world position, then moved to the converted
        // mark position.
        trans.SetParent(this.m_StageButtonsParent, false);
        trans.position = iPoint;
        trans.GetComponent<StageButtonCtrl>().setData(iEntity, iType, iStarCount, iClearCount, iIsSelectable);

        return trans as RectTransform;
    }

    void onClickStageButton(StageButtonCtrl iButton) {
        // The stage id is stored before either panel opens.
        StageInfo._stageId = iButton._entity.stage_id;

        // 体力が満タンならステージを選んだ時点でステージスタートできないようにする
        var user = new UserDataCtrl().getUser();

        // When ingredient_num has reached item_box_limit_num, only the over-capacity warning opens
        // and the boost panel is skipped. For example, 50 of 50 is blocked and 49 of 50 continues.
        if (user.ingredient_num >= user.item_box_limit_num) {
            //ブースターセレクトパネル開かず、ステージへ飛ぶ前ダイアログで止める。
            openWarningOverCapacityPanel();
        } else {
            //カスタムボタン作りたくないからActiveのみ押せない。(これでもできなくはないけど)
            openSelectBoostPanel(iButton._entity, iButton._starCount);
        }

    }
    
    // ステージボタンを取得
    GameObject getFreeStageButton() {

        // The first call creates the pool and returns null, which makes createStageButton
        // instantiate a button. Later calls return the first inactive button, or null when every
        // button is in use.
        if (this.m_StageButtonPool == null) {
            this.m_StageButtonPool = new List<GameObject>();
            return null;
        }

        foreach (var button in this.m_StageButtonPool) {
            if (!button.activeSelf) {
                return button;
            }
        }
        return null;
    }

    // ステージボタンを非アクティブ化
    private void resetStageButtons() {
        // Deactivating the buttons returns each one to the free set that getFreeStageButton
        // searches.
        if (this.m_StageButtonPool == null) return;
        foreach (var button in this.m_StageButtonPool) {
            button.SetActive(false);
        }
    }

    // アバター選択パネルを開く
    void openSelectAvatarPanel() {

        // アバター選択パネルを開く
        var onAccept = new UnityAction<CommonDGPopupCtrl>(arg0 => {
            // Accept starts the avatar update with the panel's selected code. Reject closes the
            // popup, and the closed event destroys it.
            StartCoroutine(this.updateUserAvatarAsync(arg0.getPrefab().GetComponent<SelectAvatarPanelCtrl>()._selectedAvatarCd));
        });

        var onReject = new UnityAction<CommonDGPopupCtrl>(arg0 => {
            arg0.close();
        });

        var onClosed = new UnityAction<CommonDGPopupCtrl>(arg0 => {
            Destroy(arg0.gameObject);
        });

        SelectAvatarPanelCtrl.createInstance(this.m_ResPopup, this.m_ResSelectAvatarPanel, this.m_ResSelectAvatarButton,  onAccept, onReject, onClosed).open();
    }
    
    // エリア解放パネルを開くことが出来るか
    private bool canOpenAreaUnlockPanel() {
        var dataCtrl = new SelectStageDataCtrl();
        // The count check compares all of the user's stage records, from any area, with the stage
        // count of the current page. After that, every stage on the page needs a record with at
        // least one star. For example, a 6-stage page where one stage has 0 stars returns false.
        var userStages = dataCtrl.getUserStageList();
        var stages = this.m_StageLookup[this.m_CurrentAreaIdx].ToArray();

        // ユーザーステージの数が少なければ false
        if (userStages.Count < stages.Length) { return false; }

        // 全てのステージの星が1つ以上ならば true
        for (int i = 0; i < stages.Length; i++) {
            var userStage = userStages.Where(arg => arg.stage_id == stages[i].stage_id).FirstOrDefault();
            if (userStage == null || userStage.clear_star_num < 1) return false;
        }
        return true;
    }

    // エリア解放パネルを開く
    void openAreaUnlockPanel() {
        // Accept unlocks with the free flag and reject uses the paid GG path. Both success
        // callbacks do the same thing: when a later page exists, the release animation runs;
        // otherwise the map is marked released and the scene changes to Sc14SelectMap. The popup
        // is destroyed only on success.
        var onAccept = new UnityAction<CommonDGPopupCtrl>(arg0 => {
            StartCoroutine(unlockAreaFPAsync(() => {    // 成功時演出
                // エリア解放演出
                if (this.m_StageLookup.Count() - 1 > this.m_CurrentAreaIdx) {
                    StartCoroutine(releaseAreaAsync());
                    Destroy(arg0.gameObject);
                }
                else {
                    StageInfo._hasReleasedMap = true;
                    // 全部クリアしてたらマップ選択に戻る
                    sceneApp.changeScene(BuildScenes.instance.getBuildScene("Sc14SelectMap")._index);
                    Destroy(arg0.gameObject);
                }
            }));
        });

        var onReject = new UnityAction<CommonDGPopupCtrl>(arg0 => {
            this.tryUnlockAreaGG(() => {    // 成功時演出
                if (this.m_StageLookup.Count() - 1 > this.m_CurrentAreaIdx) {
                    StartCoroutine(releaseAreaAsync());
                    Destroy(arg0.gameObject);
                }
                else {
                    StageInfo._hasReleasedMap = true;
                    // 全部クリアしてたらマップ選択に戻る
                    sceneApp.changeScene(BuildScenes.instance.getBuildScene("Sc14SelectMap")._index);
                    Destroy(arg0.gameObject);
                }
            });
        });
        // The star counts come from the last showAreaStage call.
        var popup = AreaUnlockPanelCtrl.createInstance(this.m_ResPopup, this.m_ResAreaUnlockPanel, this.m_StarCount,  // エリア解放パネルプレハブを紐づけているので注意
            this.m_TotalStarCount, onAccept, onReject);
        popup.open();
    }

    // ロックを解除する判定
    private void tryUnlockAreaGG(UnityAction iOnSucceed) {
        var user = new UserDataCtrl().getUser();
        // Paid and free gold are added together; for example, 30 paid and 20 free give 50. When
        // the total is below the unlock price, the store popup opens and iOnSucceed is not called.
        int money = user.money + user.money_free;

        //　お金がロック外せなりゅ場合はガチャ対応
        if (money < AppDefine.instance._nums._unlockAreaGG) {
            OnStorePopup();
        }
        else {
            StartCoroutine(unlockAreaGGAsync(iOnSucceed));
        }
    }

    // 無料フラグでエリア解放
    private IEnumerator unlockAreaFPAsync(UnityAction iOnSucceed) {
        // The loading overlay stays up for the whole request and is stopped on both outcomes.
        sceneCtrl.startLoading();
        var paths = new SelectStageDataCtrl();
        IEnumerator iterator = paths.unlockAreaFPAsync();
        yield return iterator;

        // After the nested coroutine ends, iterator.Current holds its last yielded value, and "0"
        // counts as success. A null callback follows the failure branch.
        if (iterator.Current.ToString().Equals("0") && iOnSucceed != null) {
            // On success, the local TUserStageVEntity list is loaded, emptied and saved. Stage
            // data is then fetched again and m_StageLookup rebuilt, so the callback runs against
            // the rebuilt lookup.
            BaseVEntity<TUserStageVEntity>.load();
            // ローカルの最新の状態を取得と、セーブデータの取得.
            // データリストの削除
            BaseVEntity<TUserStageVEntity>.s_DataList.Clear();
            // データリセット.
            BaseVEntity<TUserStageVEntity>.save();

            // ステージリストを更新する
            yield return loadStageLookupAsync(true);
            sceneCtrl.stopLoading();
            iOnSucceed();
        }
        else {
            sceneCtrl.stopLoading();
        }
    }

    // GGフラグでエリア解放
    private IEnumerator unlockAreaGGAsync(UnityAction iOnSucceed) {
        sceneCtrl.startLoading();
        var paths = new SelectStageDataCtrl();
        IEnumerator iterator = paths.unlockAreaGGAsync();
        yield return iterator;

        // Runs the same steps as unlockAreaFPAsync, with the paid unlock request.
        if (iterator.Current.ToString().Equals("0") && iOnSucceed != null) {
            BaseVEntity<TUserStageVEntity>.load();
            // ローカルの最新の状態を取得と、セーブデータの取得.
            // データリストの削除
            BaseVEntity<TUserStageVEntity>.s_DataList.Clear();
            // データリセット.
            BaseVEntity<TUserStageVEntity>.save();

            // ステージリストを更新する
            yield return loadStageLookupAsync(true);
            sceneCtrl.stopLoading();
            iOnSucceed();
        }
        else {
            sceneCtrl.stopLoading();
        }
    }

    // 容量警告パネル
    void openWarningOverCapacityPanel() {
        WarningOverCapacityPanelCtrl.createInstance(m_ResPopup, m_ResWarningOverCapacityPanel).open();
    }

    // ブースト選択パネルを開く
    void openSelectBoostPanel(MStageVEntity iEntity, int iStarCount) {
        var userData = new UserDataCtrl().getUser();

        // A reward entry is offered only when all of these hold: the stage uses AP, a reward movie
        // is ready, AP is 0 or less, paid plus free gold is at most 20, and a random roll is at or
        // below 0.2, about one in five. The value is decided once when the panel opens and passed
        // along unchanged.
        bool hasReward = !iEntity.use_ap_type.Equals("0")
                     && sceneCtrl._sharedUI._footerCtrl.isPreparedMovieReward()
                     && userData.ap <= 0
                     && userData.money + userData.money_free <= 20
                     && UnityEngine.Random.value <= 0.2f;

        var onAccept = new UnityAction<CommonDGPopupCtrl, SelectBoostPanelCtrl>((arg0, arg1) => {

            // When a selected boost has no effect on this stage, a confirmation opens first.
            // Otherwise the panel is deactivated and the stage start begins.
            if (!hasInteractiveBoost(iEntity, arg1.getSelectedBoosts())) {
                openConfirmPanel(arg1, iEntity, hasReward, arg1.getSelectedBoosts());
                return;
            }

            arg1.setActive(false);
            StartCoroutine(tryChangeToStageAsync(arg1, iEntity, hasReward, arg1.getSelectedBoosts()));
        });

        //ダブルクリック防止
        var onClosed = new UnityAction<CommonDGPopupCtrl, SelectBoostPanelCtrl>((arg0, arg1) => {
            arg0.close();
        });


        var popup = SelectBoostPanelCtrl.createInstance(m_ResPopup, m_ResSelectBoostPanel, iEntity, new SelectStageDataCtrl().getUserBoostList(), iStarCount, hasReward,
            this.openBuyBoostPanel, onAccept, onClosed);
        popup.getPrefab().GetComponent<SelectBoostPanelCtrl>().setActive(true);
        popup.open();
    }
    // ブーストを買うために購入画面を出す
    private void openBuyBoostPanel(int iProductId, SelectBoostPanelCtrl iBoostPanel) {
        // The product is looked up by id in the list loaded at initialization.
        var product = this.m_Products.Where(arg => arg.product_id == iProductId).FirstOrDefault();
        var user = new UserDataCtrl().getUser();
        string message = string.Empty;

        // haveMoney becomes true when the gold is short of the price; false brings up the purchase
        // buttons. For example, a price of 100 with 80 gold sets it to true.
        bool haveMoney = false;

        // 所持金がぐでたまして
        int haveGudetama = user.money + user.money_free;

        // 持ってたら
        if (product.price_num <= haveGudetama) {
            message = "購入しますか？";
        }
        // 持ってなかったら
        else {
            message = "※所持ぐでたまゴールドが\n<color=#ff0000>不足</color>しています。";
            haveMoney = true;
        }

        var popup = GameObject.Instantiate(this.m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        popup.name = "BuyDetail";
        popup.setPrefab(this.m_BuyDetail);
        var prefab = popup.getPrefab();
        var buyPopup = prefab.GetComponent<ShopBuyPopupCtrl>();
        buyPopup.setBoostData(product, message);
        
        buyPopup._btnItemDescription.gameObject.SetActive(false);
        popup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        sceneCtrl._sharedUI._popupCtrl.setParent(popup.transform);
        popup.setTitle(product.product_name);
        popup.setPanel(new Vector2(-160f, 1300f));
        popup.setMessage(new Vector2(0, 30f), new Vector2(-80f, -320f));
        popup.setMessageTxt(false);
        popup.setCansel(true);
        popup.setOnCanselEvent(() => {
            popup.close();
        });

        // ぐでたまゴールドを持ってたら, 購入するUIに変更
        if (!haveMoney) {
            popup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
            popup.setAcceptButtonText("購入", false);
            popup.setOnAcceptEvent(() => {
                // The panel's boost count is raised before the purchase request. BuyBoostItem then
                // saves on the server and closes the popup once user data has been reloaded.
                iBoostPanel.updateBoost(iProductId);    // ブーストを増やして
                this.BuyBoostItem(product, popup.close);        // ガチャの時もする処理
            });

            popup.setRejectButtonText("キャンセル", false);
            popup.setOnRejectEvent(() => {
                popup.close();
            });
        }
        // ぐでたまゴールドを持ってなかったら, ぐでたまゴールドのストアに飛ばす
        else {
            // When gold is short, the only button opens the store popup and closes this one.
            popup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
            popup.setOKButtonText("ぐでたまゴールド購入", false);
            popup.setOnOKEvent(() => {
                OnStorePopup();
                popup.close();
            });
        }

        SoundManager.GetInstance().playSE(ResourcePath.audio._se._buttonOK);
        popup.open();
    }

    // ブースターを購入する痛だ
    private void BuyBoostItem(MShopBoostItemVEntity iEntity, UnityAction iOnSaved) {
        // The purchase runs as a coroutine, so this method returns before the save finishes.
        StartCoroutine(saveData(iEntity.product_id, iEntity.sale_type, iOnSaved));
    }

    // 購入時のセーブ処理
    private IEnumerator saveData(int iProductId, int iSaleType, UnityAction iOnSaved) {
        // 1. ローディングする
        sceneCtrl.startLoading();

        // API実行.
        yield return ShopItemDataCtrl.Instance.saveAsyc(new UserDataCtrl().getUser().user_id, iProductId.ToString(), iSaleType, this.saveApiFinishedCoroutine);
        // リロード
        yield return new SelectStageDataCtrl().loadUserDataAsyc();

        // The callback runs after the server save and the user data reload, before the loading
        // overlay stops. In openBuyBoostPanel it is the popup's close.
        if (iOnSaved != null) {
            iOnSaved();
        }

        sceneCtrl.stopLoading();
    }

    // 戻りメソッド
    public void saveApiFinishedCoroutine(int iMyMoney, int iSaleType) {
    }

    // ストアポップアップを開く
    public void OnStorePopup() {

        // Builds a new store popup on each call and keeps it in m_StorePopup. Accept and reject
        // raise the click wall and then request the web pages at URL index 0 and 1.
        string shopName = "ぐでたまゴールド購入";   // ぐでたまゴールドを使ったアイテムを添えたいため変数化

        // ポップアップ作成
        this.m_StorePopup = GameObject.Instantiate(this.m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_StorePopup.name = "StoreDetail";
        this.m_StorePopup.setPrefab(this.m_StoreDetail);
        var prefab = this.m_StorePopup.getPrefab();
        this.m_StorePopupCtrl = prefab.GetComponent<StorePopupCtrl>();

        this.m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        sceneCtrl._sharedUI._popupCtrl.setParent(this.m_StorePopup.transform);
        this.m_StorePopup.setTitle(shopName);
        this.m_StorePopup.setPanel(new Vector2(-160f, 1400f));
        this.m_StorePopup.setMessage(new Vector2(0f, 30f), new Vector2(-80f, -320f));
        this.m_StorePopup.setMessageTxt(false);
        this.m_StorePopup.setCansel(true);
        this.m_StorePopup.setOnCanselEvent(() => {
            this.m_StorePopup.close();
        });
        this.m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
        this.m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記",true);
        this.m_StorePopup.setOnAcceptEvent(() => {
            sceneCtrl._sharedUI._objectClickWall.SetActive(true);
            StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id,
                WebViewDataCtrl.Instance.getUrl(0), 0, false, this.finishWebViewAPI));
        });

        this.m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);
        this.m_StorePopup.setOnRejectEvent(() => {
            sceneCtrl._sharedUI._objectClickWall.SetActive(true);
            StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id,
                WebViewDataCtrl.Instance.getUrl(1), 1, false, this.finishWebViewAPI));
        });

        // Closing destroys the popup that m_StorePopup refers to at that moment.
        this.m_StorePopup.setOnClosedEvent(() => {
            Destroy(this.m_StorePopup.gameObject);
        });

        // 戻るときのクリック設定
        var back = this.m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>();
        // The reject button plays the OK sound.
        back._seName = ResourcePath.audio._se._buttonOK;
        this.m_StorePopup.open();
        // The store controller is opened and then disabled right away.
        this.m_StorePopupCtrl.open();

        // ストアコントローラの動作を止める
        this.m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;
    }

    // ブーストを購入せずにスタートするとき
    void openConfirmPanel(SelectBoostPanelCtrl iPanel, MStageVEntity iStage, bool iHasReward, TUserItemBoostVEntity[] iBoosts) {
        var popup2 = sceneCtrl._sharedUI._popupCtrl;
        // Creates a new popup on each call, parented under the shared popup controller. Accept
        // hides the boost panel, starts the stage attempt and destroys this popup immediately.
        // Reject closes it, and the closed event destroys it.
        var noBoostPopup = GameObject.Instantiate(this.m_ResPopup).transform;

        var popup = noBoostPopup.GetComponent<CommonDGPopupCtrl>();
        popup2.setParent(noBoostPopup);

        popup._panelSize = new Vector2(-120f, 800f);
        popup.setTitle("確認");
        popup.setMessage("効果がないアイテムが\nセットされていますが\nそのままスタートしても\nよろしいですか？");
        popup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
        popup.setAcceptButtonText("けってい", false);
        popup.setRejectButtonText("キャンセル", false);
        popup.setOnAcceptEvent(() => {

            iPanel.setActive(false);

            StartCoroutine(tryChangeToStageAsync(iPanel, iStage, iHasReward, iBoosts));

            Destroy(popup.gameObject);
        });

        popup.setOnRejectEvent(() => {
            popup.close();
        });
        popup.setOnClosedEvent(() => {
            Destroy(popup.gameObject);
        });

        popup.open();
    }

    // 装備スロットの中にインタラクティブなブーストが含まれているか処理
    private bool hasInteractiveBoost(MStageVEntity iStage, TUserItemBoostVEntity[] iBoosts) {
        // Returns false as soon as a selected boost has no effect: RecoverLife on limit type "1",
        // or AddTime on limit type "2". An empty selection returns true.
        string limitType = iStage.stage_limit_type;
        for (int i = 0; i < iBoosts.Length; i++) {
            // boost_type is parsed as an integer and cast to BoostType; int.Parse throws on a
            // non-numeric string.
            BoostType boostType = (BoostType)int.Parse(iBoosts[i].boost_type);

            // 制限タイプ "1" のステージで RecoverLife が装備されてたら false
            if (limitType.Equals("1") && boostType == BoostType.RecoverLife) return false;
            // 制限タイプ "2" のステージで AddTime が装備されてたら false
            if (limitType.Equals("2") && boostType == BoostType.AddTime) return false;
        }
        return true;
    }

    // アバターを更新する
    private IEnumerator updateUserAvatarAsync(string iAvatarCd) {
        var userDataCtrl = new UserDataCtrl();
        var userData = userDataCtrl.getUser();

        // 変更しているならば
        if (!string.IsNullOrEmpty(iAvatarCd) && !userData.avatar_cd.Equals(iAvatarCd)) {
            // The request is sent only for a non-empty code that differs from the current one.
            sceneCtrl.startLoading();
            var iterator = userDataCtrl.updateUserAvatarAsync(iAvatarCd);
            yield return iterator;
            // A "-1" result is logged, but the pointer still loads the requested avatar image.
            if (iterator.Current.ToString() == "-1") {
                Debug.LogError(string.Format("Couldn't change avatar to '{0:G}'.", iAvatarCd));
            }
            yield return reloadAvatarImageAsync(iAvatarCd);
            sceneCtrl.stopLoading();
        }
    }
    
    // AP購入パネルを開く
    void openBuyAPPanel() {
        BuyAPPanelCtrl.createInstance(m_ResPopup, m_ResBuyAPPanel, OnStorePopup).open();
    }

    // ステージ移動を試みる
    private IEnumerator tryChangeToStageAsync(SelectBoostPanelCtrl iPanel, MStageVEntity iStage, bool iHasReward
        , TUserItemBoostVEntity[] iBoosts) {
        
        // イベント開催終了していたら, ステージに行くことが出来ない
        bool wasExpiredEvent = false;
        // ExpiredEventStageCtrl reports through the callback whether the event has ended, and in
        // that case the coroutine stops here.
        yield return new ExpiredEventStageCtrl().tryOpen((bool arg0) => {
            wasExpiredEvent = arg0;
        });
        if (wasExpiredEvent) yield break;        

        if (iHasReward) {
            // The ad incentive request runs on the AppCtrl singleton, separately from this
            // coroutine, which waits only for the reward movie.
            SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(new AdsIncentiveDataCtrl().setAdsIncentive("GameStart", null));
            
            yield return sceneCtrl._sharedUI._footerCtrl.playMovieRewardAsync(
                ResourcePath.audio._bgm._selectDefaultStage);
        }

        // With AppCtrl.freeAP set, the AP effect plays and the stage starts without consuming AP.
        if (AppCtrl.freeAP) {
            yield return iPanel.useAPEffectAsync();
            StartCoroutine(this.changeToStageAsync(iStage, iBoosts));
            yield break;
        }
        
        // 報酬つきで入場したり, 消費AP無しのステージならば AP を消費せずに入場
        if (iStage.use_ap_type.Equals("0") || iHasReward) {
            // When use_ap_type is "0" or a reward entry was chosen, no AP is spent and no AP
            // effect plays.
            StartCoroutine(this.changeToStageAsync(iStage, iBoosts));
            yield break;
        }

        // APを消費する
        bool hasError = false;
        // The error callback is the only sign of failure. On failure, the AP purchase panel opens
        // and the boost panel is shown again for another try.
        yield return new UserDataCtrl().consumeAPAsync(() => {
            hasError = true;
        });

        if (hasError) {
            Debug.Log(RichString.ColorString("has returned error!", Color.red));
            openBuyAPPanel();
            iPanel.setActive(true);
        }
        else {
            yield return iPanel.useAPEffectAsync();
            StartCoroutine(this.changeToStageAsync(iStage, iBoosts));
        }

    }

    // ステージへ移動する
    private IEnumerator changeToStageAsync(MStageVEntity iStage, TUserItemBoostVEntity[] iBoostIDs) {
        // Pending popups are cleared and the loading overlay is shown before the scene changes.
        sceneCtrl._sharedUI._popupCtrl.deleteList();
        sceneCtrl.startLoading();        
        // Area 1's stage 9, with its fixed boost, does not save the selected boosts.
        if (!(iStage.area_id == 1 && iStage.stage_no == 9)) {
            // 一部 UI など使いたいので非表示にはしない
            yield return new SelectStageDataCtrl().updateSelectedBoostAsync(iBoostIDs.Select(arg => arg.item_cd).ToArray());
        }
        // 最後にクリアしたステージを遊んでいるか検証
        var userStages = new SelectStageDataCtrl().getUserStageList();
        
        // True when the started stage is not the highest stage id the user has, meaning an earlier
        // stage is being replayed. initializeAreaList reads this on return to open that stage's
        // page.
        StageInfo._isSelectClearedStage = (iStage.stage_id != userStages.Max(arg => arg.stage_id));

        sceneApp.changeScene(BuildScenes.instance.getBuildScene("Sc11Stage")._index);
    }

    /// <summary>
    /// アバター選択ボタンを押す
    /// </summary>
    public void onClickBtnSelectAvatar() {
        openSelectAvatarPanel();
    }

    // 規約の関数--------------
    #region WebView

    // webViewの処理完了後に呼ばれるメソッド
    private void finishWebViewAPI(string iUrl, int iWebType, bool iViewFlag) {
        // The web view result opens a popup whose callback builds a new store popup through
        // openStorePopup.
        this.m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, this.openStorePopup);
    }

    public void openStorePopup() {
        // OnStorePopup already opens the popup, and open is then called on it a second time.
        this.OnStorePopup();
        this.m_StorePopup.open();
    }
    #endregion
}
