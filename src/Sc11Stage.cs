/*
 * Runs one stage scene from loading to its end. Initialization loads stage data and popup prefabs,
 * then builds the towers and player through DialsCtrl. It hands the player callbacks for reaching
 * a goal, picking up items, taking damage, hitting portals and jumping, and these feed back into
 * score, life, items and camera here. A separately started opening coroutine switches `_playState`
 * to Play, and that state is read through lambdas by the player, goals, camera, timer and boosts.
 * A clear sends the result and moves to the result scene. A failure shows the fail display and a
 * continue panel, which either resumes play or sends a failure result and returns to stage select.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VALVINOR;
using VALVINOR.SoundManagement;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ステージ.
/// </summary>
public class Sc11Stage : SceneBase
{

    /// <summary>
    /// Backing value for `m_Score`. Assign through the property so the score UI stays in step.
    /// </summary>
    private int m_ScoreValue;
    /// <summary>
    /// Created only when a time-limited stage actually starts counting; a continue replaces it with
    /// a new instance.
    /// </summary>
    private TimerCtrl m_Timer;
    /// <summary>
    /// Backing value for `m_Life`. Assign through the property so the life display and its warning
    /// state are refreshed.
    /// </summary>
    private int m_LifeValue;
    /// <summary>
    /// 各インスタンス.
    /// </summary>
    [SerializeField]
    private Transform m_StageCenter;
    [SerializeField]
    private PlayerCameraCtrl m_StageCamera;
    [SerializeField]
    private Transform m_DialsRoot;

    // UI.
    [Header("UI")]
    [SerializeField]
    private UITimerCtrl m_LimitTimer;
    [SerializeField]
    private UILifeCtrl m_LimitLife;
    [SerializeField]
    private UIScoreCtrl m_UIScore;
    [SerializeField]
    private UIStageConditionCtrl m_StageCondition;
    [SerializeField]
    private UIGunnyBagCtrl m_GunnyBag;
    [SerializeField]
    private UIBoostSlotsCtrl m_BoostSlots;
    [SerializeField]
    private EventTrigger m_BtnJump;
    [SerializeField]
    private UITreasureCtrl m_Treasure;
    [SerializeField]
    private Button m_BtnPause;
    [SerializeField]
    private Sprite m_BackGround;

    /// <summary>
    /// リザルト表示演出.
    /// </summary>
    [SerializeField]
    private UIStageClearCtrl m_StageClear;
    /// <summary>
    /// リザルト表示演出.
    /// </summary>
    [SerializeField]
    private UIStageFailCtrl m_StageFail;
    [SerializeField]
    private Animator m_OpenGoalEffect;
    [SerializeField]
    private UIFaceCtrl m_Face;



    // Debugs.
    [Header("Debugs")]
    [SerializeField]
    private Button m_BtnConfig;
    [SerializeField]
    private UIStageConfigCtrl m_Config;
    [SerializeField]
    private Toggle m_TglFPS;
    [SerializeField]
    private GUIDebugFpsViewer m_FpsViewer;

    /// <summary>
    /// トワー関連管理クラス.
    /// </summary>
    private DialsCtrl m_Dials;

    /// <summary>
    /// ステージ情報.
    /// </summary>
    private StageData m_StageData;

    /// <summary>
    /// Every item the player has picked up, in pickup order. It stays null until the first pickup,
    /// so each reader checks for null or creates it.
    /// </summary>
    private List<StageItemBase> m_StageItems;

    // プレハブ.
    private GameObject m_ResPausePanel;

    /// <summary>
    /// Records the boosts used during this play and is saved after each one. It is deleted once a
    /// clear or failure result has been sent.
    /// </summary>
    private StageInterruptedData m_InterruptedData;
    private GameObject m_ResPopup;
    private GameObject m_ResContinuePanel;
    private GameObject m_StoreDetail;
    /// <summary>
    /// クリア条件を固有キーからするステージ用辞書の参照値.
    /// </summary>
    private Dictionary<string, int> m_ClearKeys;

    /// <summary>
    /// 遊んでいるチュートリアルのコード.
    /// </summary>
    private string m_PlayingTutorialCd;

    // ストアポップアップ.
    private CommonDGPopupCtrl m_StorePopup;
    /// <summary>
    /// StorePopupCtrl found on the store detail prefab inside `m_StorePopup`; web view results are
    /// routed back through it.
    /// </summary>
    private StorePopupCtrl m_StorePopupCtrl;


    /// <summary>
    /// Every assignment, including `+=` and `Mathf.Max` updates, immediately pushes the new value
    /// to the score UI.
    /// </summary>
    private int m_Score { get { return m_ScoreValue; } set { m_ScoreValue = value; m_UIScore.setScore(m_ScoreValue); } }

    private int m_Life
    {
        get
        {
            return m_LifeValue;
        }

        set
        {
            m_LifeValue = value;
            m_LimitLife.setLife(m_LifeValue);
            // Warning state rules: life 1 is shown as Few only when the stage allows more than one
            // life; with a limit of 1, life 1 stays Default. Life 0 or below shows Over. Example:
            // limit 3, life drops from 2 to 1 → Few; then 0 → Over.
            if (m_StageData._stageEntity.stage_limit_num > 1 && m_LifeValue == 1)
            {
                m_LimitLife.setLimitState(LimitState.Few);
            }
            else if (m_LifeValue <= 0)
            {
                m_LimitLife.setLimitState(LimitState.Over);
            }
            else
            {
                m_LimitLife.setLimitState(LimitState.Default);
            }
        }
    }

    /// <summary>
    /// Shared gate for the whole scene. Goals, camera, player, timer and boosts read it through
    /// lambdas, and onGoal, onFail, openPausePanel and tryExecBoost act only while it is Play.
    /// </summary>
    public PlayState _playState { get; private set; }


    /// <summary>
    /// Hides the clear and fail displays before initialization so they appear only when their
    /// coroutines enable them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_StageClear.gameObject.SetActive(false);
        m_StageFail.gameObject.SetActive(false);
    }


    /// <summary>
    /// Order matters here. Stage data must be loaded before anything reads `m_StageData`, and
    /// prefabs must be loaded before any popup can open. `m_Dials` must exist before the jump
    /// button, camera and goal conditions are set up.
    /// </summary>
    protected override IEnumerator onInitialize()
    {
        // Cleared before the base initialization runs.
        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._isFirst = false;
		yield return base.onInitialize();
        yield return loadDataAsync();
        yield return loadResourcesAsync();
        yield return m_Face.initializeAsync();
        initializeDebugs();

        var hasTutorial = false;
        if (SingletonMonoBehaviour<SceneCtrl>.GetInstance()._isTutorial)
        {
            // The tutorial is played here only when the current tutorial's stage_no matches this
            // stage's stage_no.
            var tutorial = new TutorialDataCtrl().getTutorial(SingletonMonoBehaviour<SceneCtrl>.GetInstance()._currentTutorialCd);
            hasTutorial = tutorial.stage_no == m_StageData._stageEntity.stage_no;
        }

        // Created before the boost slots so the slot callback always has an object to record into.
        m_InterruptedData = ScriptableObject.CreateInstance<StageInterruptedData>();
        m_InterruptedData.setStageId(m_StageData._stageEntity.stage_id);

        // オブジェクト初期化.
        initializeBoostSlots();
        initializeScore();
        m_Dials = new DialsCtrl();
        yield return m_Dials.initializeTowersAsync(m_DialsRoot, m_StageData);

        // プレイヤー.
        yield return m_Dials.setupPlayerAsync(m_StageCenter, () => _playState,
            new UnityAction(onGoal), new OnGetStageItem(onGetStageItem),
            new OnDamaged(onPlayerDamaged), new OnHitPortal(onPlayerHitPortal),
            new UnityAction(onPlayerJump));

        initializeJumpButton();
        initializeStageCamera();


        setupGoalsCondition();
        setupStageLimit();
        // Switches and ladder buttons receive the play-state getter, which lets them check whether
        // play is running.
        m_Dials.setupDialsObjects(() => _playState, m_StageData._switches, m_StageData._ladderButtons);
        // The config button is visible only in debug mode, and the config panel always starts
        // hidden.
        m_BtnConfig.gameObject.SetActive(AppCtrl.isDebugMode);
        m_Config.gameObject.SetActive(false);
        m_OpenGoalEffect.gameObject.SetActive(false);
        m_BtnPause.onClick.AddListener(openPausePanel);

        // Started without being awaited, so initialization completes while the opening plays. The
        // timer started by setupStageLimit waits until the opening sets Play.
        StartCoroutine(openingAsync(hasTutorial));


        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI.setEnable(true);
    }

    protected override void playBGM()
    {
        // Every stage uses the same default stage BGM.
        SingletonMonoBehaviour<SoundManager>.GetInstance().playBGM(ResourcePath.audio._bgm._defaultStage);
    }

    /// <summary>
    /// Each request key names the field that receives its loaded asset after the wait completes.
    /// </summary>
    private IEnumerator loadResourcesAsync()
    {
        var requests = new MultiResourceRequest();
        requests.Add<GameObject>("m_ResPopup", ResourcePath.popup._commonDG);
        requests.Add<GameObject>("m_ResContinuePanel", ResourcePath.stage._continuePanel);
        requests.Add<GameObject>("m_ResPausePanel", ResourcePath.stage._pausePanel);
        requests.Add<GameObject>("m_StoreDetail", ResourcePath.shop._storeDetail);
        yield return requests.waitLoadAsync();
        m_ResPopup = requests["m_ResPopup"].asset as GameObject;
        m_ResContinuePanel = requests["m_ResContinuePanel"].asset as GameObject;
        m_ResPausePanel = requests["m_ResPausePanel"].asset as GameObject;
        m_StoreDetail = requests["m_StoreDetail"].asset as GameObject;
    }

	private void initializeDebugs()
    {
        // The debug FPS toggle shows or hides the FPS viewer directly.
        m_TglFPS.onValueChanged.AddListener(arg0 => { m_FpsViewer.showFps = arg0; });
    }

    private void OnEnable()
    {
        // Sets the shared background to this stage's sprite at full white tint while the scene is
        // active. OnDisable restores a null sprite on black.
        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._backGroundImage.sprite = m_BackGround;
        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._backGroundImage.color = Color.white;
    }

    private void OnDisable()
    {
        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._backGroundImage.sprite = null;
        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._backGroundImage.color = Color.black;
        // The SoundManager instance is checked before stopping BGM because it may already be gone
        // while the scene is being disabled.
        if (SingletonMonoBehaviour<SoundManager>.GetInstance() != null) { SingletonMonoBehaviour<SoundManager>.GetInstance().stopBGM(); }
    }

    private void OnApplicationPause(bool iIsPause)
    {
        // Backgrounding the app during play opens the pause panel, except in a tutorial.
        if (iIsPause && _playState == PlayState.Play && !SingletonMonoBehaviour<SceneCtrl>.GetInstance()._isTutorial)
        {
            openPausePanel();
        }
    }

    /// <summary>
    /// データ読み込み.
    /// </summary>
    private IEnumerator loadDataAsync()
    {
        var dataCtrl = new StageDataCtrl();

        // A stage id of 0 means no stage was chosen, so the id, time limit and stage data are
        // taken from DebugStage instead.
        var isDebugMode = StageInfo._stageId == 0;
        if (isDebugMode) { StageInfo._stageId = DebugStage.instance._stageId; }

        yield return dataCtrl.loadAsync();
        var getIterator = dataCtrl.getStageConditionPairAsync(StageInfo._stageId);
        yield return getIterator;
        // The last value produced by the iterator is the loaded StageData.
        m_StageData = (StageData)getIterator.Current;

        if (isDebugMode)
        {
            m_StageData._stageEntity.stage_limit_num = DebugStage.instance._timeLimit;
            m_StageData._stageEntity.stage_data = DebugStage.instance._stageData;
        }

        // Normalizes line endings. "\r\n" is replaced first so it becomes one "\n" rather than
        // two. Example: "a\r\nb\rc" → "a\nb\nc".
        m_StageData._stageEntity.stage_data = m_StageData._stageEntity.stage_data.Replace("\r\n", "\n").Replace("\r", "\n");
        
    }

    /// <summary>
    /// オープニング時の処理管理.
    /// </summary>
    /// <param name="iHasTutorial">True:チュートリアルを生成している.</param>
    private IEnumerator openingAsync(bool iHasTutorial)
    {
        var opr = new StageOpeningCtrl();
        // The opening camera performance always finishes before any tutorial or play starts.
        yield return opr.playOpeningAsync(m_StageCamera);

        if (iHasTutorial)
        {
            m_PlayingTutorialCd = SingletonMonoBehaviour<SceneCtrl>.GetInstance()._currentTutorialCd;
            // The tutorial code is saved without waiting for the save to finish. The `yield return
            // 0` below waits one frame before the tutorial plays.
            SingletonMonoBehaviour<SceneCtrl>.GetInstance()._tutorial.saveCurrentTutorialCdAsync(m_PlayingTutorialCd);
            yield return 0;
            yield return SingletonMonoBehaviour<SceneCtrl>.GetInstance().playTutorialAsync();
        }

        StartCoroutine(m_Face.playOnGameStartTextAsync());
        // From here the timer starts counting and goals, boosts and pausing become active.
        _playState = PlayState.Play;

        // Debug shortcut: when `_forceWin` is 1, the stage is cleared automatically one frame
        // after play begins.
        if (AppCtrl.isDebugMode && StageInfo._forceWin == 1)
        {
            yield return 0;
            forceWinPostOpening();
        }
    }

    /// <summary>
    /// デバッグ用強制勝ち処理.
    /// </summary>
    private void forceWinPostOpening()
    {
        var normas = getScoreArray();
        // Picks a threshold from getScoreArray by level, clamped to the valid indices. Example:
        // level 2 → stage_score2; level 7 → index 3 → stage_score3; level -1 → index 0 → score 0.
        m_Score = normas[Mathf.Clamp(StageInfo._forceWinLevel, 0, normas.Length - 1)];
        onGoal();
    }

    /// <summary>
    /// ゲームオーバー時にクリックを要求する演出処理.
    /// </summary>
    private IEnumerator gameOverAsync()
    {
        // Finished is set first, so onFail, onGoal and pausing ignore further events while the
        // failure plays out.
        _playState = PlayState.Finished;

        // ゲームオーバー表示.
        m_StageFail.gameObject.SetActive(true);
        yield return m_StageFail.playAsync();

        // Once the fail animation ends, the player chooses between continuing and giving up.
        openContinuePanel();
    }

    /// <summary>
    /// ゲームクリア時の処理.
    /// </summary>
    private IEnumerator gameClearAsync()
    {
        // Finished stops a second goal or a failure from starting another end sequence.
        _playState = PlayState.Finished;

        var prevTime = Time.time;

        var wasExpiredEvent = false;
        // If the expired-event check opens its own flow, the clear stops here: no result is sent
        // and the state stays Finished.
        yield return new ExpiredEventStageCtrl().tryOpen(arg0 => { wasExpiredEvent = arg0; });
        if (wasExpiredEvent) { yield break; }

        // チュートリアル中はチュートリアル達成をサーバに投げる.
        if (SingletonMonoBehaviour<SceneCtrl>.GetInstance()._isTutorial && !string.IsNullOrEmpty(m_PlayingTutorialCd))
        {
            var tutorial = new TutorialDataCtrl().getTutorial(m_PlayingTutorialCd);
            var isTutorialStage = tutorial.stage_no == m_StageData._stageEntity.stage_no;
            if (isTutorialStage)
            {
                // Saves the SceneCtrl's current tutorial code, and only when the finished tutorial
                // belongs to this stage.
                yield return SingletonMonoBehaviour<SceneCtrl>.GetInstance()._tutorial.saveCurrentTutorialCdAsync(
                    SingletonMonoBehaviour<SceneCtrl>.GetInstance()._currentTutorialCd);
            }
        }

        // The result must come back before the clear display, because it fills
        // `StageInfo._stageResultData` for the result scene.
        yield return sendResultOnGoaledAsync();
        // Pads the wait so the clear display appears about half a second after the clear began.
        // Example: if the earlier steps took 0.2 s, it waits another 0.3 s.
        yield return new WaitForSeconds(0.5f - (Time.time - prevTime));

        // Score and stage entity are handed to the result scene through StageInfo.
        StageInfo._score = m_Score;
        StageInfo._stage = this.m_StageData._stageEntity;

        StartCoroutine(m_Face.playOnGoalTextAsync());

        // ゲームクリア表示.
        m_StageClear.gameObject.SetActive(true);
        yield return m_StageClear.playAsync();

        // Waits one second, clears popups, changes to the result scene and stops BGM.
        StartCoroutine(changeToStageResultAsync());
    }

    private IEnumerator timerAsync(int iLimitSeconds)
    {
        // Waits frame by frame until the opening or a continue sets Play.
        while (_playState != PlayState.Play) { yield return 0; }

        m_Timer = new TimerCtrl(m_LimitTimer, m_Face, m_StageData._stageEntity.stage_limit_num, () => _playState);
        yield return m_Timer.timerAsysnc(iLimitSeconds);

        StartCoroutine(m_Face.playOnTimeUppedTextAsync());
        // A timeout counts as a failure. onFail does nothing unless play is still running, for
        // example after a goal was reached.
        onFail();
    }

    /// <summary>
    /// ステージの制限管理.
    /// </summary>
    private void setupStageLimit()
    {
        // stage_limit_type "1" is a time limit and "2" is a life limit. Any other value hides
        // neither display and starts no limit. execContinue calls this again, which restarts the
        // timer or refills life to stage_limit_num.
        switch (m_StageData._stageEntity.stage_limit_type)
        {
            case "1":   // 時間制限.
                m_LimitTimer.gameObject.SetActive(true);
                m_LimitLife.gameObject.SetActive(false);
                m_LimitTimer.setLimitState(LimitState.Default);
                StartCoroutine(timerAsync(m_StageData._stageEntity.stage_limit_num));
                break;

            case "2":   // ライフ制限.
                m_LimitTimer.gameObject.SetActive(false);
                m_LimitLife.gameObject.SetActive(true);
                m_LimitLife.setLimitState(LimitState.Default);
                // Assigning through the property also sets the display state, so a limit of 1
                // shows Default here.
                m_Life = m_StageData._stageEntity.stage_limit_num;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// クリア条件を取得.
    /// </summary>
    private void setupGoalsCondition()
    {
        // The condition delegate is handed to every goal, which uses it to decide when the goal
        // opens.
        ActiveCondition cond;
        switch (m_StageData._stageEntity.stage_type)
        {
            case "0":   // スコア目標型.
                // Score type: cleared once the current score reaches the first condition's number.
                cond = () => m_Score >= m_StageData._conditions[0].condition_num;
                m_StageCondition.setScoreCondition(m_StageData._conditions[0].condition_num);
                break;

            case "1":   // 固有キー取得型.
                // `m_ClearKeys` is a separate countdown copy used only for the UI. The clear check
                // itself recounts collected items against a fresh dictionary.
                m_ClearKeys = getClearKeyCondition();
                m_StageCondition.setClearKeyCondition(m_ClearKeys);
                cond = isClearedClearKeyCondition;
                break;

            case "2":   // ギミック起動型 // スイッチ押下型(XMLではこっち).
                var gs = getGimmickCondition();
                // Enabling any goal trigger refreshes the UI with a freshly collected trigger
                // list.
                foreach (var g in gs) { g.setOnEnabledEvent((arg0, arg1) => m_StageCondition.updateGimmickTriggerCondition(getGimmickCondition().ToArray())); }
                m_StageCondition.setGimmickTriggerCondition(getGimmickCondition().ToArray());
                cond = isClearedGimmickCondition;
                break;

            case "3":   // 仲間数達成型.
                // Follower type: cleared once the player's follower count reaches the first
                // condition's number.
                cond = () => m_Dials._player._followerCount >= m_StageData._conditions[0].condition_num;
                break;

            default:
                // Unknown stage types have a goal that is always open.
                cond = () => true;
                break;
        }

        setGoalCondition(cond);
    }

    private bool isClearedClearKeyCondition()
    {
        // Nothing collected yet means no key can be satisfied.
        if (m_StageItems == null) { return false; }

        var items = new Dictionary<string, int>();

        foreach (var sItem in m_StageItems)
        {
            var item_cd = string.Empty;

            // When an item is a ScoreItemCtrl, its `_entity` is read through that type.
            if (sItem is ScoreItemCtrl)
            {
                item_cd = ((ScoreItemCtrl)sItem)._entity.item_cd;
            }
            else
            {
                item_cd = sItem._entity.item_cd;
            }

            // Items without an item code are not counted.
            if (string.IsNullOrEmpty(item_cd)) { continue; }

            if (items.ContainsKey(item_cd)) { items[item_cd]++; }
            else { items.Add(item_cd, 1); }
        }

        var isGoaled = true;

        foreach (var clearKeyPair in getClearKeyCondition())
        {
            // Every required key must be met. Example: required {"A":2, "B":1}, collected {"A":2}
            // → fails on "B"; collected {"A":3, "B":1} → cleared.
            if (!items.ContainsKey(clearKeyPair.Key) || items[clearKeyPair.Key] < clearKeyPair.Value)
            {
                isGoaled = false;
                break;
            }
        }
        return isGoaled;
    }

    private bool isClearedGimmickCondition()
    {
        var isGoaled = true;

        var goalGmks = getGimmickCondition();
        // All triggers must be on. With no triggers the result is true.
        foreach (var gmk in goalGmks) { isGoaled &= gmk._isOn; }

        return isGoaled;
    }

    private Dictionary<string, int> getClearKeyCondition()
    {
        // Builds a new dictionary on every call, so decrements made to `m_ClearKeys` never affect
        // this. Duplicate condition_cd values make ToDictionary throw.
        return m_StageData._conditions.ToDictionary(arg => arg.condition_cd, arg => arg.condition_num);
    }

    private List<GoalGimmickTriggerCtrl> getGimmickCondition()
    {
        var gsts = new List<GoalGimmickTriggerCtrl>();
        // Gathers triggers from every dial that has any.
        foreach (var d in m_Dials._dials) { if (d._goalTriggers != null) { gsts.AddRange(d._goalTriggers); } }

        return gsts;
    }

    /// <summary>
    /// Every goal on every dial gets the same play-state getter and condition. They also share the
    /// single open-goal effect Animator, which each goal's state change shows or hides.
    /// </summary>
    private void setGoalCondition(ActiveCondition iCondition)
    {
        for (var i = 0; i < m_Dials._dials.Count; i++)
        {
            var dail = m_Dials._dials[i];
            if (dail._goals == null) { continue; }

            for (var j = 0; j < dail._goals.Count; j++)
            {
                var goal = dail._goals[j];
                goal.setPlayState(() => _playState);
                goal.setGoalCondition(iCondition);
                goal.setOnChangeStateEvent(arg =>
                {
                    m_OpenGoalEffect.gameObject.SetActive(arg);
                    if (arg)
                    {
                        m_OpenGoalEffect.Play("OpenGoal");
                    }

                });
            }
        }
    }

    /// <summary>
    /// ブーストボタン初期化処理.
    /// </summary>
    private void initializeBoostSlots()
    {
        // Runs when a boost slot is pressed. boost_type is parsed as an integer into BoostType,
        // and int.Parse throws on a non-numeric value.
        m_BoostSlots.initialize(m_StageData, arg0 =>
        {
            // The slot is charged only when the boost actually ran, so a refused boost, for
            // example while paused, costs nothing.
            if (tryExecBoost((BoostType)int.Parse(arg0._entity.boost_type), arg0._entity.boost_activate_time, arg0._entity.boost_activate_value))
            {
                arg0.setAmount(arg0._amount - 1);
                arg0.setInteractive(m_BoostSlots.isInteractiveBoost(m_StageData, arg0));
                m_InterruptedData.addUsedBoost(arg0._entity);
                // Saved after every use so the used-boost record is kept up to date.
                StageInterruptedData.save(m_InterruptedData);
            }
        });
    }

    private void initializeScore()
    {
        // Example: {0, s1, s2, s3} → {s1, s2, s3}, the three thresholds the score UI shows.
        m_UIScore.setScoreNormas(getScoreArray().ToList().GetRange(1, 3).ToArray());    // リザルト画面で何故かゼロが入るので除外.
        m_UIScore.setScore(0);
    }

    /// <summary>
    /// スコアの閾値を配列で取得する.
    /// </summary>
    private int[] getScoreArray()
    {
        // Index 0 is a zero threshold; indices 1–3 are the stage's three score thresholds.
        return new[] { 0, m_StageData._stageEntity.stage_score1, m_StageData._stageEntity.stage_score2, m_StageData._stageEntity.stage_score3 };
    }

    private void initializeJumpButton()
    {
        var entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        // Jump fires on pointer down rather than on click, so it responds without waiting for
        // release.
        entry.callback.AddListener(arg0 => m_Dials._player.callJump());

        m_BtnJump.triggers.Add(entry);
    }

    private void initializeStageCamera()
    {
        m_StageCamera.initialize(m_Dials._player, 6.3f, () => _playState);
        // Camera depth is the y position of the last dial on the first tower plus 3. Example: y 12
        // → depth 15.
        m_StageCamera.setDepth(m_Dials._dials.Where(arg => arg._tower.Equals(m_Dials._towers[0])).Last().transform.position.y + 3f);
    }

    private void onGetStageItem(StageItemBase iItem)
    {
        // Both type checks run independently. Every item, of any type, is then stored for clear
        // keys, pause display and results.
        if (iItem is ScoreItemCtrl) { onGetPointItem((ScoreItemCtrl)iItem); }
        if (iItem is DropItemCtrl) { onGetDropItem((DropItemCtrl)iItem); }

        if (m_StageItems == null) { m_StageItems = new List<StageItemBase>(); }
        m_StageItems.Add(iItem);
    }

    private void onPlayerDamaged(float iDamage)
    {
        // Damage is truncated to an int and the score never goes below 0. Example: score 30,
        // damage 50.7 → 30 − 50 → 0.
        m_Score = Mathf.Max(0, m_Score - (int)iDamage);
        // Life drops on every hit, but failure from life is checked only on life-limited stages.
        m_Life--;

        StartCoroutine(m_Face.playOnDamagedTextAsync());

        if (m_StageData._stageEntity.stage_limit_type == "2" && m_Life <= 0) { onFail(); }
    }

    private void onPlayerHitPortal(PortalCtrl iPortal)
    {
        // Teleports only through a paired portal, and only when the player is neither on a ladder
        // nor high-jumping.
        if (iPortal._pair != null && !m_Dials._player._isOnLadder && !m_Dials._player._isHighJumping)
        {
            foreach (var col in iPortal._pair.GetComponents<Collider>()) { col.enabled = false; }
            // The destination portal's colliders stay off for 2 seconds, which keeps the arriving
            // player from hitting it again during that time.
            StartCoroutine(lateFunction(() => { foreach (var col in iPortal._pair.GetComponents<Collider>()) { col.enabled = true; } }, 2));

            m_Dials._player.setPortalPosition(iPortal);
            // Moves the camera depth to the last dial of the destination tower, using the same +3
            // offset as at start.
            m_StageCamera.setDepth(m_Dials._dials.Where(arg => arg._tower.Equals(iPortal._pair._dial._tower)).Last().transform.position.y + 3f);
        }
    }

    private void onPlayerJump()
    {
        m_StageCamera.startJumpMove();
        StartCoroutine(m_Face.playOnJumpTextAsync());
    }

    /// <summary>
    /// ポイントアイテム入手時の処理.
    /// </summary>
    private void onGetPointItem(ScoreItemCtrl iPointItem)
    {
        m_Score += iPointItem._score;
        // `m_ClearKeys` exists only on key-type stages. The countdown can go below zero if more
        // keys are collected than required.
        if (m_ClearKeys != null && m_ClearKeys.ContainsKey(iPointItem._entity.item_cd))
        {
            m_ClearKeys[iPointItem._entity.item_cd]--;
            m_StageCondition.updateClearKeyCondition(m_ClearKeys);
        }
    }

    /// <summary>
    /// ドロップアイテム入手時の処理.
    /// </summary>
    private void onGetDropItem(DropItemCtrl iDropItem)
    {
        if (iDropItem is GunnyBagCtrl)
        {
            // Grade is 1-based while the bag slots are 0-based. Example: grade 1 adds to slot 0.
            m_GunnyBag[iDropItem._grade - 1] += iDropItem._amount;
        }
        else if (iDropItem is TreasureBoxCtrl)
        {
            m_Treasure.showPop(iDropItem._grade);
        }
    }

    private IEnumerator changeToStageResultAsync()
    {
        yield return new WaitForSeconds(1f);
        // Open popups are cleared before the scene changes.
        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl.deleteList();
        SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc12StageResult")._index);
        SingletonMonoBehaviour<SoundManager>.GetInstance().stopBGM();

    }

    private List<StageItemBase> getItems(string iItemType)
    {
        if (m_StageItems == null) { return new List<StageItemBase>(); }



        // Matches item_type case-insensitively and skips items without an entity. Example:
        // "GunnyBag" matches "gunnybag".
        return m_StageItems.Where(arg => arg._entity != null && arg._entity.item_type.ToLower().Equals(iItemType.ToLower())).ToList();
    }

    private Dictionary<string, int> getUsedBoosts()
    {
        var dict = new Dictionary<string, int>();

        // For area 1 stage 9, no boost usage is reported.
        if (m_StageData._stageEntity.area_id == 1 && m_StageData._stageEntity.stage_no == 9) { return dict; }

        if (m_InterruptedData != null)
        {
            foreach (var u in m_InterruptedData._usedBoosts)
            {
                var d = ScriptableObject.CreateInstance<TUserItemBoostVEntity>();
                // Each used boost is stored as JSON. It is parsed here and counted per item_cd;
                // example: two uses of one boost → {cd: 2}.
                JsonUtility.FromJsonOverwrite(u, d);
                if (!dict.ContainsKey(d.item_cd)) { dict.Add(d.item_cd, 1); }
                else { dict[d.item_cd]++; }
            }
        }

        return dict;
    }

    /// <summary>
    /// クリアが保障されたときにサーバにデータを送る.
    /// </summary>
    private IEnumerator sendResultOnGoaledAsync()
    {
        var gunnyBags = getItems("gunnybag");
        var gunnyBagsDict = new Dictionary<string, int>();
        foreach (var g in gunnyBags)
        {
            if (!gunnyBagsDict.ContainsKey(g._entity.item_cd)) { gunnyBagsDict.Add(g._entity.item_cd, 1); }
            else { gunnyBagsDict[g._entity.item_cd]++; }
        }

        var boostsDict = getUsedBoosts();


        // 注：目標達成アイテムに関しては即時処理が入るのでおそらくここの処理には回ってこない.
        var treasure = getItems("treasurebox").FirstOrDefault();
        // Only the first collected treasure box is reported; none sends an empty code.
        var treasureCd = (treasure == null) ? string.Empty : treasure._entity.item_cd;

        // "0" marks a clear. The fourth value is the timer's remaining time on time-limited stages
        // and the remaining life otherwise.
        var getIterator = new ResultDataCtrl().sendResultDataAsync("0", m_StageData._stageEntity.stage_id, m_Score,
            m_StageData._stageEntity.stage_limit_type.Equals("1") ? m_Timer._time : m_Life, gunnyBagsDict, treasureCd, boostsDict);
        yield return getIterator;
        // The server's result drives the result scene, and its user data replaces the local user.
        StageInfo._stageResultData = (StageResultData)getIterator.Current;

        // ユーザー情報保存.
        new UserDataCtrl().replaceUser(StageInfo._stageResultData._user);

        // The used-boost record is cleared only after the result has been accepted.
        StageInterruptedData.delete();
    }

    private IEnumerator sendResultOnFailedAsync()
    {
        var wasExpiredEvent = false;
        yield return new ExpiredEventStageCtrl().tryOpen(arg1 => { wasExpiredEvent = arg1; });
        if (wasExpiredEvent) { yield break; }

        var boostsDict = getUsedBoosts();
        // "1" marks a failure. It reports zero score, zero remaining time or life, no bags and no
        // treasure, but still reports used boosts.
        var getIterator = new ResultDataCtrl().sendResultDataAsync("1", m_StageData._stageEntity.stage_id, 0, 0, new Dictionary<string, int>(), string.Empty, boostsDict);
        yield return getIterator;
        StageInterruptedData.delete();

        // AreaToAreaまでFadeできないようにした対応.
        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl.deleteList();
        // Popups are cleared before returning to stage select.
        SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc10SelectStage")._index);
    }

    private void onFail()
    {
        // Ignores failures once play has ended or is paused, so a timeout and a fatal hit can't
        // both start a game over.
        if (_playState != PlayState.Play) { return; }

        // チュートリアル中なら属しているエリアに戻るタイミングでチュートリアルを抜けられるように修正.
        if (!string.IsNullOrEmpty(m_PlayingTutorialCd))
        {
            // Puts the tutorial code back into SceneCtrl so the tutorial can be left on returning
            // to the area.
            SingletonMonoBehaviour<SceneCtrl>.GetInstance()._currentTutorialCd = m_PlayingTutorialCd;
        }

        StartCoroutine(gameOverAsync());
    }

    private void onGoal()
    {
        if (_playState != PlayState.Play) { return; }

        StartCoroutine(gameClearAsync());
    }

    private TreasureBoxCtrl tryGetTreasureBox()
    {
        // Creates the list if needed so the loop below never meets null.
        if (m_StageItems == null) { m_StageItems = new List<StageItemBase>(); }
        foreach (var item in m_StageItems) { if (item is TreasureBoxCtrl) { return (TreasureBoxCtrl)item; } }
        return null;
    }

    /// <summary>
    /// ポーズ画面表示.
    /// </summary>
    private void openPausePanel()
    {
        // Opens only during play. Rejecting resumes play; accepting gives up the stage through
        // tryResumeFromPauseAsync.
        if (_playState != PlayState.Play) { return; }

        var treasureBox = tryGetTreasureBox();
        // -1 tells the panel that no treasure box was collected.
        var treasureRank = (treasureBox == null) ? -1 : treasureBox._grade;

        var popupCtrl = SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;

        UnityAction<CommonDGPopupCtrl> onRejectEvent = arg0 =>
        {
            _playState = PlayState.Play;
            popupCtrl.deleteList();
        };
        UnityAction<CommonDGPopupCtrl> onAcceptEvent = arg0 => StartCoroutine(tryResumeFromPauseAsync(arg0));
        var popup = PausePanelCtrl.createInstance(this.m_ResPopup, this.m_ResPausePanel, m_Score, m_StageItems, treasureRank, onRejectEvent, onAcceptEvent, null);
        // Pause is set before the popup opens, which freezes anything gated on Play.
        _playState = PlayState.Pause;
        popup.open();
    }

    private IEnumerator tryResumeFromPauseAsync(CommonDGPopupCtrl iPopup)
    {
        // Both buttons are disabled so a second press can't start the give-up flow again while the
        // async steps run.
        iPopup._btnAccept.interactable = false;
        iPopup._btnReject.interactable = false;

        var wasExpiredEvent = false;
        yield return new ExpiredEventStageCtrl().tryOpen(arg1 => { wasExpiredEvent = arg1; });
        if (wasExpiredEvent) { yield break; }

        var popupCtrl = SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;

        // チュートリアル中なら属しているエリアに戻るタイミングでチュートリアルを抜けられるように修正.
        if (!string.IsNullOrEmpty(m_PlayingTutorialCd))
        {
            SingletonMonoBehaviour<SceneCtrl>.GetInstance()._currentTutorialCd = m_PlayingTutorialCd;
        }

        // Reports the failure and returns to stage select once the send completes.
        StartCoroutine(sendResultOnFailedAsync());
        SingletonMonoBehaviour<SoundManager>.GetInstance().stopBGM();

        popupCtrl.deleteList();
    }

    private void openContinuePanel()
    {
        // A reward offer appears only when a movie reward is ready, and then with a 20% chance
        // (Random.value ≤ 0.2).
        var hasReward = SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._footerCtrl.isPreparedMovieReward() && UnityEngine.Random.value <= 0.2f;

        var treasureBox = tryGetTreasureBox();
        var treasureRank = (treasureBox == null) ? -1 : treasureBox._grade;

        var popupCtrl = SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;

        // Reject means continue, either by watching the movie or by paying. Accept means give up.
        UnityAction<CommonDGPopupCtrl> onRejectEvent = arg0 =>
        {
            if (hasReward) { StartCoroutine(continueOnRewardAsync(arg0)); }
            else { StartCoroutine(tryContinueAsync(arg0)); }
        };
        UnityAction<CommonDGPopupCtrl> onAcceptEvent = arg0 =>
        {
            popupCtrl.deleteList();
            StartCoroutine(sendResultOnFailedAsync());
            SingletonMonoBehaviour<SoundManager>.GetInstance().stopBGM();
        };

        // Hides the fail display and clears popups; the state stays Finished.
        UnityAction<CommonDGPopupCtrl> onRetryWaitCanceled = arg0 =>
        {
            m_StageFail.gameObject.SetActive(false);
            popupCtrl.deleteList();
        };

        var popup = ContinuePanelCtrl.createInstance(m_ResPopup, m_ResContinuePanel, m_Score, m_StageItems, treasureRank, hasReward, onRejectEvent, onAcceptEvent, onRetryWaitCanceled);
        popup.open();
    }

    private IEnumerator tryContinueAsync(CommonDGPopupCtrl iPopup)
    {
        var wasExpiredEvent = false;
        yield return new ExpiredEventStageCtrl().tryOpen(arg1 => { wasExpiredEvent = arg1; });
        if (wasExpiredEvent) { yield break; }

        var user = new UserDataCtrl().getUser();
        // Both money balances count toward the continue cost.
        var money = user.money + user.money_free;
        var popupCtrl = SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;

        // When money is short, the store popup opens and the continue panel stays up.
        if (money < AppDefine.instance._nums._continueStage)
        {
            // お金が足りない.
            OnStorePopup();
        }
        else
        {
            // OK.
            iPopup._btnAccept.interactable = false;
            iPopup._btnReject.interactable = false;

            // The server continue request must finish before play resumes.
            yield return new StageDataCtrl().continueStageAsync(m_StageData._stageEntity.stage_id, null);

            popupCtrl.deleteList();
            execContinue();
        }
    }

    private IEnumerator continueOnRewardAsync(CommonDGPopupCtrl iPopup)
    {
        var wasExpiredEvent = false;
        yield return new ExpiredEventStageCtrl().tryOpen(arg1 => { wasExpiredEvent = arg1; });
        if (wasExpiredEvent) { yield break; }

        var popupCtrl = SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
        iPopup._btnAccept.interactable = false;
        iPopup._btnReject.interactable = false;

        // Runs on the AppCtrl instance rather than on this component, and nothing waits for it.
        SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(new AdsIncentiveDataCtrl().setAdsIncentive("GameOver", null));

        var footer = SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._footerCtrl;
        // Play continues only inside the movie callback.
        yield return footer.playMovieRewardAsync(ResourcePath.audio._bgm._defaultStage, arg =>
        {
            popupCtrl.deleteList();
            execContinue();
        });
    }

    /// <summary>
    /// ストアポップアップ生成.
    /// </summary>
    public void OnStorePopup()
    {
        var title = "ぐでたまゴールド購入";

        // Builds a fresh common dialog each time and wraps the store detail prefab in it. Closing
        // destroys it.
        m_StorePopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_StorePopup.name = "StoreDetail";

        m_StorePopup.setPrefab(m_StoreDetail);
        var popupStorePrefab = this.m_StorePopup.getPrefab();
        m_StorePopupCtrl = popupStorePrefab.GetComponent<StorePopupCtrl>();

        m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl.setParent(m_StorePopup.transform);

        m_StorePopup.setTitle(title);
        m_StorePopup.setPanel(new Vector2(-160, 1400));

        m_StorePopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));

        m_StorePopup.setMessageTxt(false);

        m_StorePopup.setCansel(true);
        m_StorePopup.setOnCanselEvent(() => m_StorePopup.close());

        m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);

        m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記", true);
        m_StorePopup.setOnAcceptEvent(() =>
        {
            // The click wall blocks input while a web view loads. finishWebViewAPI then shows the
            // result and reopens the store through openStorePopup.
            SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive(true);
            StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl(0), 0, false, finishWebViewAPI));
        });

        m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);
        m_StorePopup.setOnRejectEvent(() =>
        {
            SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive(true);
            StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl(1), 1, false, finishWebViewAPI));
        });

        // Each store popup instance is destroyed on close, so the next opening builds a new one.
        m_StorePopup.setOnClosedEvent(() => { Destroy(m_StorePopup.gameObject); });
        this.m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>()._seName = ResourcePath.audio._se._buttonOK;

        //Storeのポップアップを開く
        m_StorePopupCtrl.open();
        // The StorePopupCtrl component is disabled after its open call.
        m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;

        // 生成した共通ダイアログを開く.
        this.m_StorePopup.open();
    }

    /// <summary>
    /// コンティニュー処理.
    /// </summary>
    private void execContinue()
    {
        // Play resumes unless SceneCtrl's processing flag is set.
        if (!SingletonMonoBehaviour<SceneCtrl>.GetInstance()._processingFlag) { _playState = PlayState.Play; }
        m_StageFail.gameObject.SetActive(false);
        // Restarts the limit. A time limit gets a new timer with the full limit, and a life limit
        // is refilled to stage_limit_num.
        setupStageLimit();
        // Makes the player invincible on resuming.
        m_Dials._player.callInvincible();
    }

    /// <summary>
    /// Runs the action once after the delay; used to turn portal colliders back on.
    /// </summary>
    private IEnumerator lateFunction(UnityAction iFunction, float iLateTime)
    {
        yield return new WaitForSeconds(iLateTime);
        iFunction();
    }

    private bool tryExecBoost(BoostType iBoostType, float iActivateTime, float iActivateValue)
    {
        // Boosts are refused outside play, which also keeps the slot from being charged.
        if (_playState != PlayState.Play) { return false; }
        switch (iBoostType)
        {
            case BoostType.HighJump:
            case BoostType.Barrier:
            case BoostType.ReverseMove:
            case BoostType.UpScoreRate:
            case BoostType.SpeedUp:
                // These boosts are handled by the player alone, and its result decides whether the
                // slot is charged.
                return m_Dials._player.tryExecUnitBoost(iBoostType, iActivateTime, iActivateValue);
            case BoostType.MagnetItems:
                if (m_Dials._player.tryExecUnitBoost(iBoostType, iActivateTime, iActivateValue))
                {
                    // Items are pulled in only when the player accepted the magnet boost.
                    StartCoroutine(magnetAsync(iActivateTime, iActivateValue));
                    return true;
                }
                return false;
            case BoostType.StopTime:
                StartCoroutine(stopTimeAsync(iActivateTime));
                // StopTime, AddTime and RecoverLife always report success.
                return true;
            case BoostType.AddTime:
                m_Timer.addTime((int)iActivateValue);
                return true;
            case BoostType.RecoverLife:
                // Goes through the property, so the display state updates. Example: limit 3, life
                // 1 + 1 → 2 shows Default again.
                m_Life += (int)iActivateValue;
                return true;
            default: return false;
        }
    }

    /// <summary>
    /// アイテム引き寄せ.
    /// </summary>
    /// <param name="iSeconds">Seconds.</param>
    private IEnumerator magnetAsync(float iSeconds, float iRange)
    {
        var boostMagnet = new BoostMagnetCtrl();
        // Pulls items on every dial toward the player for the given time and range.
        yield return boostMagnet.magnetAsync(m_Dials._player, m_Dials._dials.ToArray(), iSeconds, iRange);
        boostMagnet = null;
    }

    /// <summary>
    /// 時間停止.
    /// </summary>
    private IEnumerator stopTimeAsync(float iSeconds)
    {
        // Enemies stay stopped exactly as long as the timer is paused, then resume.
        m_Dials.stopEnemies();
        yield return m_Timer.stopTimeAsync(iSeconds);
        m_Dials.resumeEnemies();
    }

    // リザルトハンドラ.
    private void finishWebViewAPI(string iUrl, int iWebType, bool iViewFlag)
    {
        // Shows the web view result and passes openStorePopup so the store is rebuilt when that
        // view closes.
        m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, openStorePopup);
    }

    /// <summary>
    /// ストアポップアップの演出処理.
    /// </summary>
    public void openStorePopup()
    {
        //ストレージのポップアップ生成
        this.OnStorePopup();

        //生成したポップアップを開く
        m_StorePopup.open();
    }
}
