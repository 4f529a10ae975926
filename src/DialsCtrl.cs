/*
 * Builds the stage's towers of dials from stage text data and asset bundles, then places the
 * player and connects gimmicks across dials. initializeTowersAsync must run first, because it
 * fills m_Towers and the shared m_Dials list. setupPlayerAsync, setupDialsObjects, the ladder
 * event handlers and the enemy pause/resume methods all read that list. setupPlayerAsync should
 * finish before setupDialsObjects, since enemies are given m_Player as their target there. Each
 * tower loads through its own iterator, and all of them are stepped together once per frame;
 * within a tower each dial is created, linked to the dial above it and added to m_Dials.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class DialsCtrl
{
    //=============================================
    // メンバ変数＆プロパティ.
    //=============================================
    private Transform[]         m_Towers;

    /// <summary>
    /// Every dial of every tower in creation order, null until the first dial is made. Towers load
    /// side by side, so dials of different towers can interleave, but dials of one tower stay in
    /// index order.
    /// </summary>
    private List<DialCtrl>      m_Dials;
    /// <summary>
    /// Set by createPlayerAsync from the PlayerCtrl component on the loaded player prefab.
    /// </summary>
    private PlayerCtrl          m_Player;

    public Transform[] _towers { get { return m_Towers; }}
    public List<DialCtrl> _dials { get { return m_Dials; }}
    public PlayerCtrl _player { get { return m_Player; }}

    /// <summary>
    /// Local z offset of the player from the stage centre: createPlayerAsync puts the player at (0,
    /// 0, -2.6).
    /// </summary>
    private readonly float      m_Radius = -2.6f;


    //=============================================
    // 初期化系メソッド.
    //=============================================
    public IEnumerator initializeTowersAsync(Transform m_DialsRoot, StageData iStageData)
    {
        // Start time for the load-duration log written when all towers finish.
        float   time = Time.realtimeSinceStartup;

        // Tower strings come back sorted by their integer prefix, so index i is the tower with the
        // i-th lowest prefix.
        string[]    towersData = StageDataSplitter.splitToTowers(iStageData._stageEntity.stage_data);

        m_Towers = new Transform[towersData.Length];
        IEnumerator[]    iterators = new IEnumerator[m_Towers.Length];

        for (var i = 0; i < towersData.Length; i++)
        {
            // Names count from 1: index 0 becomes "Tower 1".
            m_Towers[i] = new GameObject(string.Format("Tower {0:0}", i + 1)).transform;
            m_Towers[i].SetParent(m_DialsRoot, false);
            // Towers are spaced 20 units apart on local x; the third tower (i = 2) sits at x = 40.
            m_Towers[i].localPosition = Vector3.right * i * 20f;

            // The iterators are only created here; none of them runs until the loop below steps
            // it.
            iterators[i] = initializeDialsAsync(iStageData, towersData[i], m_Towers[i]);
        }

        bool    wasFinished = false;
        // Each round steps every tower iterator once and then waits a frame, so towers load
        // interleaved. The values those iterators yield are ignored, which turns each of their
        // waits into one step per round.
        while (!wasFinished)
        {
            // Assume done, and let any iterator that still advances clear the flag; the loop ends
            // on the first round in which every MoveNext returns false.
            wasFinished = true;

            for (var i = 0; i < iterators.Length; i++)
            {
                if (iterators[i].MoveNext())    wasFinished = false;
            }

            yield return 0;
        }

        // Logs the real seconds the whole tower build took.
        Debug.Log("Result:" + (Time.realtimeSinceStartup - time));
    }

    /// <summary>
    /// Builds one tower: it loads the dial prefab named by the tower's first line, puts a top piece
    /// at the tower origin, creates each dial in order chained to the one above, and ends with a
    /// bottom piece below the last dial.
    /// </summary>
    private IEnumerator initializeDialsAsync(StageData m_StageData, string iTowerData, Transform iTower)
    {
        // ステージの階のデータをStringに変換.
        DialCtrl        headDial = null;
        string          bgName = string.Empty;
        // bgName is filled from the tower's first line before any asset path below is built from
        // it.
        var dialList = StageDataSplitter.splitToDials(iTowerData, out bgName);

        // Dialのリソースロード.
        var     resourcePath = System.IO.Path.Combine(ResourcePath.stage._dialsRoot, bgName);
        // "_top" goes before the last three characters: "name_01" becomes "name_top_01". bgName
        // needs at least three characters or Insert throws.
        var     topObjectName = bgName.Insert(bgName.Length - 3, "_top");
        // Polls IsDone until the dial prefab is loaded; this one prefab is instantiated for every
        // dial of the tower.
        var     request = AssetBundles.AssetBundleManager.LoadAssetAsync(resourcePath, typeof(GameObject));
        while (!request.IsDone()) yield return request.Current;

        var     dialResource = request.GetAsset<GameObject>();

        // DialのTopをつくる.
        resourcePath = System.IO.Path.Combine(ResourcePath.stage._dialTopsRoot, topObjectName);
        request = AssetBundles.AssetBundleManager.LoadAssetAsync<GameObject>(resourcePath);
        while (!request.IsDone()) yield return request.Current;

        // The top piece sits at the tower origin, above dial 0, which starts one spacing lower.
        var     topObject = Object.Instantiate<GameObject>(request.GetAsset<GameObject>());
        topObject.transform.SetParent(iTower, false);
        topObject.transform.localPosition = Vector3.zero;
        topObject.transform.localScale = Vector3.one;
        // The top and bottom pieces are both turned 180 degrees about y.
        topObject.transform.localEulerAngles = Vector3.up * 180f;

        for (var i = 0; i < dialList.Length; i++)
        {
            // The previous dial is passed as the head, so each dial is initialised knowing the
            // dial above it; for index 0 the head is null.
            var iterator = createDialAsync(m_StageData, i, dialList[i], headDial, iTower, dialResource);
            while (iterator.MoveNext()) yield return iterator.Current;

            // After the inner iterator ends, Current still holds the last value createDialAsync
            // yielded, which is the new dial.
            var     dial = iterator.Current as DialCtrl;
            // The first dial has no head; each later dial is linked both ways with the one created
            // just before it.
            if (headDial != null)
            {
                dial.setHeadDial(headDial);
                headDial.setBottomDial(dial);
            }

            headDial = dial;
        }

        // DialのBottomをつくる.
        {
            // The bottom piece name is built like the top one, with "_end" inserted before the
            // last three characters.
            var     bottomObjectName = bgName.Insert(bgName.Length - 3, "_end");
            resourcePath = System.IO.Path.Combine(ResourcePath.stage._dialBottomsRoot, bottomObjectName);
            request = AssetBundles.AssetBundleManager.LoadAssetAsync<GameObject>(resourcePath);
            while (!request.IsDone()) yield return request.Current;

            var     instance = Object.Instantiate<GameObject>(request.GetAsset<GameObject>());
            instance.transform.SetParent(iTower, false);
            // The bottom sits one spacing below the last dial: with 3 dials and spacing -2.6, the
            // dials are at y -2.6, -5.2 and -7.8, and the bottom is at -10.4.
            instance.transform.localPosition = Vector3.up * (dialList.Length + 1) * StageInfo._dialsSpace;
            instance.transform.localScale = Vector3.one;
            instance.transform.localEulerAngles = Vector3.up * 180f;
        }
    }

    /// <summary>
    /// Instantiates one dial, attaches and initialises a DialCtrl, connects its ladder gimmicks to
    /// setLaddersEnableOnSwitch, adds it to m_Dials, and yields the dial last so the caller can
    /// read it from Current.
    /// </summary>
    private IEnumerator createDialAsync(StageData m_StageData, int iIndex, string iDialData, 
                                                    DialCtrl iHeadDial, Transform iTower, GameObject iResource)
    {
        var     instance = createDialInstance(iIndex, iTower, iResource);
        var     dial = instance.AddComponent<DialCtrl>();

        var     iterator = dial.initializeAsync(m_StageData, iIndex, iTower, iHeadDial, iDialData);
        while (iterator.MoveNext()) yield return iterator.Current;

        // Each gimmick list may be null; events are wired only for the lists that exist.
        if (dial._ladderSwitches != null)   initializeLadderSwitches(dial._ladderSwitches);
        if (dial._ladderToggles != null)    initializeLadderToggles(dial._ladderToggles);
        if (dial._ladderButtons != null)    initializeLadderButtons(dial._ladderButtons);

        // The list is created on first use and shared by every tower's dials.
        if (m_Dials == null) m_Dials = new List<DialCtrl>();
        m_Dials.Add(dial);

        yield return dial;
    }

    /// <summary>
    /// Wraps the prefab instance in an empty root with the same name, so the root carries the tower
    /// placement and rotation while the instance keeps a zero local offset.
    /// </summary>
    private GameObject createDialInstance(int iIndex, Transform iTower, GameObject iResource)
    {
        var     instance = Object.Instantiate<GameObject>(iResource);
        // Index 7 gives "Dial_007".
        instance.name = string.Format("Dial_{0:000}", iIndex);

        var     rootInstance = new GameObject(instance.name);
        instance.transform.SetParent(rootInstance.transform, false);
        instance.transform.localPosition = Vector3.zero;

        rootInstance.transform.SetParent(iTower, false);
        // Dial i sits (i + 1) spacings from the tower origin, leaving the origin to the top piece;
        // with spacing -2.6, index 0 is at y -2.6 and index 1 at -5.2.
        rootInstance.transform.localPosition = new Vector3(0.0f, StageInfo._dialsSpace * (iIndex + 1), 0.0f);
        // Even indices turn 30 degrees and odd ones 45, alternating down the tower.
        rootInstance.transform.localEulerAngles = Vector3.up * ((iIndex % 2) * 15f + 30f);

        return rootInstance;
    }

    //=============================================
    // Gimmick系メソッド.
    //=============================================
    private void initializeLadderSwitches(List<LadderSwitchCtrl> iLadderSwitches)
    {
        for (var i = 0; i < iLadderSwitches.Count; i++)
        {
            var     ladderSwitch = iLadderSwitches[i];

            // The handler casts its first argument to LadderSwitchCtrl to read the target code. It
            // then passes the second argument as the new enabled state to every ladder keyed to
            // that code.
            ladderSwitch.setOnEnabledEvent(((arg0, arg1) =>
            {
                setLaddersEnableOnSwitch(((LadderSwitchCtrl)arg0)._targetCd, arg1);
            }));
        }
    }

    private void initializeLadderToggles(List<LadderToggleCtrl> iLadderToggles)
    {
        for (var i = 0; i < iLadderToggles.Count; i++)
        {
            var     ladderToggle = iLadderToggles[i];

            // Same wiring as for switches, but the first argument is cast to LadderToggleCtrl.
            ladderToggle.setOnEnabledEvent(((arg0, arg1) =>
            {
                setLaddersEnableOnSwitch(((LadderToggleCtrl)arg0)._targetCd, arg1);
            }));
        }
    }

    private void initializeLadderButtons(List<LadderButtonCtrl> iLadderButtons)
    {
        for (var i = 0; i < iLadderButtons.Count; i++)
        {
            var     ladderButton = iLadderButtons[i];

            // A button's handler passes false whatever the event's second argument is, so it can
            // only disable the ladders keyed to its target code.
            ladderButton.setOnEnabledEvent(((arg0, arg1) =>
            {
                setLaddersEnableOnSwitch(((LadderButtonCtrl)arg0)._targetCd, false);
            }));
        }
    }


    //=============================================
    // 残りのObject群を準備するメソッド.
    //=============================================

    //-----------------------------
    // Player周りの初期化メソッド.
    //-----------------------------
    public IEnumerator setupPlayerAsync(Transform iStageCenter, GetPlayState _playState, UnityAction onGoal,
                                                OnGetStageItem onGetStageItem, OnDamaged onDamaged, OnHitPortal onHitPortal, UnityAction onJump)
    {
        // initializePlayerAsync reads m_Player, which createPlayerAsync sets as its last step, so
        // creation has to complete before initialisation starts.
        yield return createPlayerAsync(iStageCenter);
        yield return initializePlayerAsync(_playState, onGoal,onGetStageItem, onDamaged, onHitPortal, onJump);
    }

    private IEnumerator createPlayerAsync(Transform m_StageCenter)
    {
        var     request = AssetBundles.AssetBundleManager.LoadAssetAsync<GameObject>(ResourcePath.stage._player);
        yield return request;

        var     instance = UnityEngine.Object.Instantiate<GameObject>(request.GetAsset<GameObject>());
        // The parent is set keeping world position, and the next line then replaces the position
        // relative to the stage centre.
        instance.transform.SetParent(m_StageCenter, true);
        instance.transform.localPosition = Vector3.forward * m_Radius;

        m_Player = instance.GetComponent<PlayerCtrl>();
    }

    private IEnumerator initializePlayerAsync(GetPlayState _playState, UnityAction onGoal, OnGetStageItem onGetStageItem, 
                                                    OnDamaged onDamaged, OnHitPortal onHitPortal, UnityAction onJump)
    {
        // The avatar is set up before initialize and the event hooks. Both m_Dials and m_Towers
        // must already be filled, and First throws if tower 0 has no dial.
        yield return m_Player.setupAvatarAsync();
        // The player starts on the first dial of tower 0 in m_Dials. Speed is read through a
        // delegate, so later changes to StageInfo._playerSpeed take effect.
        m_Player.initialize(m_Dials.First(arg => arg._tower == m_Towers[0]), null, m_Towers[0], _playState, () => StageInfo._playerSpeed);
        // Each callback is handed to the player as given; the caller decides what happens on goal,
        // item pickup, damage, portal contact and jump.
        m_Player.setOnGoalEvent(onGoal);
        m_Player.setOnGetStageItemEvent(onGetStageItem);
        m_Player.setOnDamagedEvent(onDamaged);
        m_Player.setOnHitPortalEvent(onHitPortal);
        m_Player.setOnJumpEvent(onJump);
    }

    //-----------------------------
    // Dials周りの初期化メソッド.
    //-----------------------------
    public void setupDialsObjects(GetPlayState iPlayState, List<MStageLadderSwitchVEntity> iSwiches, 
                                                                    List<MRandLadderButtonVEntity> iLadderButtons)
    {
        // Collects every dial's gimmicks into flat lists first, so the pairing and lookup steps
        // after the loop can match objects that sit on different dials or towers.
        var     portalList = new List<PortalCtrl>();

        var     enemySwitchList = new List<EnemySwitchCtrl>();
        var     obstacleButtonList = new List<ObstacleButtonCtrl>();

        var     spawnPointList = new List<SpawnPointCtrl>();

        var     ladderButtonList = new List<LadderButtonCtrl>();
        var     ladderList = new List<LadderCtrl>();

        for (var i = 0; i < m_Dials.Count; i++)
        {
            var     dial = m_Dials[i];

            if (dial._portals != null)
                portalList.AddRange(dial._portals);

            if (dial._enemySwitches != null)
            {
                // Each enemy switch gets all dials, its own dial's index and tower, and a speed
                // delegate, so later changes to StageInfo._enemySpeed take effect.
                foreach (var _enemySwitch in dial._enemySwitches)   
                    _enemySwitch.setInitializeEnemyData(m_Dials.ToArray(), dial._index, dial._tower, iPlayState, () => StageInfo._enemySpeed);

                enemySwitchList.AddRange(dial._enemySwitches);
            }

            // Enemies are set up here instead of being collected. Their target is m_Player, which
            // is null unless setupPlayerAsync has already finished.
            if (dial._enemies != null)
                setupEnemies(dial._enemies, dial, iPlayState);

            if (dial._obstacleButtons != null)
                obstacleButtonList.AddRange(dial._obstacleButtons);

            if (dial._spawnPoints != null)
                spawnPointList.AddRange(dial._spawnPoints);

            if (dial._ladders != null)
                ladderList.AddRange(dial._ladders);

            if (dial._ladderButtons != null)
                ladderButtonList.AddRange(dial._ladderButtons);
        }

        // Matching runs only after the scan, once objects from every dial are in the lists.
        setupPortals(portalList);
        setupEnemySwitches(enemySwitchList, spawnPointList);
        setupObstacleButtons(obstacleButtonList, spawnPointList);
        setupLadders(ladderList, iSwiches, iLadderButtons);
    }

    /// <summary>
    /// Walks dial._enemies, the same list the caller passes in; each enemy is aimed at m_Player and
    /// given its dial's head dial, the dial and its tower.
    /// </summary>
    private void setupEnemies(List<EnemyCtrl> iEnemies, DialCtrl dial, GetPlayState iPlayState)
    {
        for (int i = 0; i < dial._enemies.Count; i++)
        {
            EnemyCtrl enemy = dial._enemies[i];
            enemy.setTargetUnit(m_Player);
            enemy.initialize(dial._headDial, dial, dial._tower, iPlayState, () => StageInfo._enemySpeed);
        }
    }

    /// <summary>
    /// Pairs portals that share _portalKey, in list order. The first portal with a key waits in the
    /// dictionary; the next portal with that key links both ways with it and frees the key. For
    /// keys A, B, A the two A portals pair and B is left over, which logs the warning. A third A
    /// would start a new wait.
    /// </summary>
    private void setupPortals(List<PortalCtrl> iPortals)
    {
        var     tmpPortals = new Dictionary<string, PortalCtrl>();

        foreach (var portal in iPortals)
        {
            if (!tmpPortals.ContainsKey(portal._portalKey))
            {
                tmpPortals.Add(portal._portalKey, portal);
                continue;
            }

            portal.setPairPortal(tmpPortals[portal._portalKey]);
            tmpPortals[portal._portalKey].setPairPortal(portal);
            tmpPortals.Remove(portal._portalKey);
        }

        if(tmpPortals.Count > 0)
            Debug.LogWarning("Have No-Paired Portal(s).");
    }

    private void setupEnemySwitches(List<EnemySwitchCtrl> iEnemySwitches, List<SpawnPointCtrl> iSpawnPoints)
    {
        foreach (var enemySwitch in iEnemySwitches)
        {
            // Uses the first spawn point whose code matches; when none matches, an error is logged
            // and that switch gets no spawn point.
            var     spawnPoint = iSpawnPoints.Where(arg => arg._spawnCd.Equals(enemySwitch._entity.spawn_cd)).FirstOrDefault();
            if (spawnPoint == null)
            {
                Debug.LogError(string.Format("Error! :  Spawn point \"{0:G}\" was not found.", enemySwitch._entity.spawn_cd));
                continue;
            }

            enemySwitch.setSpawnPoint(spawnPoint);
        }
    }

    private void setupObstacleButtons(List<ObstacleButtonCtrl> iObstacleButtons, List<SpawnPointCtrl> iSpawnPoints)
    {
        foreach (var obstacleButton in iObstacleButtons)
        {
            // Buttons without an entity are skipped, and a missing spawn point is only logged as a
            // warning here.
            if (obstacleButton._entity == null) continue;

            var     spawnPoint = iSpawnPoints.Where(arg => arg._spawnCd.Equals(obstacleButton._entity.spawn_cd)).FirstOrDefault();
            if (spawnPoint == null)
            {
                Debug.LogWarning(string.Format("Error! :  Spawn point \"{0:G}\" was not found.", obstacleButton._entity.spawn_cd));
                continue;
            }

            obstacleButton.setSpawnPoint(spawnPoint);
        }
    }

    private void setupLadders(List<LadderCtrl> iLadders, List<MStageLadderSwitchVEntity> iSwiches,
                                                                    List<MRandLadderButtonVEntity> iLadderButtons)
    {
        foreach (var ladder in iLadders)
        {
            // A ladder listed in the switch data takes that switch's key and colour and starts
            // disabled, waiting for a switch or toggle event to enable it.
            var     ladderSwitch = iSwiches.Where(arg => arg.ladder_cd.Equals(ladder._ladderCd)).FirstOrDefault();
            if (ladderSwitch != null)
            {
                ladder.setSwitchKey(ladderSwitch.switch_cd);
                ladder.setColorCode(ladderSwitch.switch_color);
                ladder.setEnable(false);
                continue; 
            }

            // Other ladders get the fixed colour. If a button entry matches their code they take
            // its trigger code as switch key; their enabled state is left as it was.
            ladder.setColorCode("#0000ff");
            var ladderButton = iLadderButtons.Where(arg => arg.ladder_cd.Equals(ladder._ladderCd)).FirstOrDefault();
            if (ladderButton != null)   ladder.setSwitchKey(ladderButton.trigger_cd);
        }
    }

    /// <summary>
    /// Sets the enabled state of every ladder, on every dial, whose switch key equals iSwitchKey.
    /// Ladders with no key are never touched. m_Dials must already be filled.
    /// </summary>
    private void setLaddersEnableOnSwitch(string iSwitchKey, bool iIsEnable)
    {
        for (var i = 0; i < m_Dials.Count; i++)
        {
            var     dial = m_Dials[i];
            if (dial._ladders == null || dial._ladders.Count == 0)  continue;

            for (var j = 0; j < dial._ladders.Count; j++)
            {
                var     ladder = dial._ladders[j];
                if (string.IsNullOrEmpty(ladder._switchKey))    continue;
                if (!ladder._switchKey.Equals(iSwitchKey))      continue;

                ladder.setEnable(iIsEnable);
            }
        }
    }

    //=============================================
    // Dial上のユニット制御メソッド.
    //=============================================
    public void stopEnemies()
    {
        // Pauses every enemy on every dial; dials with no enemy list are skipped.
        foreach (var dial in m_Dials)
        {
            if (dial._enemies == null)  continue;

            foreach (var _enemy in dial._enemies)    _enemy.pauseMove();
        }
    }

    public void resumeEnemies()
    {
        // Restarts movement for every enemy, skipping dials with no enemy list in the same way as
        // stopEnemies.
        foreach (var dial in m_Dials)
        {
            if (dial._enemies == null)  continue;

            foreach (var _enemy in dial._enemies)   _enemy.startMove();
        }
    }
}
