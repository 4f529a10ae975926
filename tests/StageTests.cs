// Stage play (Sc11Stage): a stage played from its data with the player's commands, then the rules it rests on.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

[Collection("Game")]
public class StageTests
{
    readonly GameFixture m_Game;

    public StageTests(GameFixture game) { m_Game = game; }

    // From home to the stage as stage select hands it over (its stage id, after it loaded the items).
    Sc11Stage Enter(int stageId)
    {
        m_Game.Home();
        m_Game.Play("call AppSceneManager.changeScene 4", "wait 5");
        m_Game.Faults.Clear();
        StageInfo._stageId = stageId;
        m_Game.Play("call AppSceneManager.changeScene 6", "wait 1");
        var stage = Object.FindObjectOfType<Sc11Stage>();
        for (int i = 0; i < 300 && stage._playState != PlayState.Play; i++) m_Game.Play("frames 1");
        Assert.Equal(PlayState.Play, stage._playState);    // the opening played: the player starts to run
        return stage;
    }

    [Fact]
    public void AScoreStageIsClearedFromItsData()
    {
        // Home, the first map's globe, stage 1's button and its start (AP full first).
        m_Game.Home();
        FullAP();
        m_Game.Play("call Sc06Home.onClickBtnToSelectStage", "wait 5", "press m_BtnOpenMapList", "wait 1", "press m_Button#1", "wait 2",
            "tap 375 667", "press m_TouchMapArea", "wait 5", "press StageButtonCtrl(Clone)#1", "wait 2", "press _btnAccept", "wait 3");
        Assert.Equal("Sc11Stage", m_Game.Screen);
        for (int i = 0; i < 600 && m_Game.Screen != "Sc12StageResult"; i++) m_Game.Play("frames 1");
        Assert.Empty(m_Game.Faults);

        // The player ran round the dial, picked the two stars (200 points) and reached the opened
        // goal; the result ("0") was sent and counted two stars, and the result screen opened.
        Assert.Equal("Sc12StageResult", m_Game.Screen);
        Assert.Equal(200, StageInfo._score);
        Assert.Equal(2, StageInfo._stageResultData._stageStarNum);
    }

    [Fact]
    public void AJumpReachesTheStarsUpHigh()
    {
        Enter(2);   // two stars a jump high, then the goal
        m_Game.Play("wait 0.5", "press m_BtnJump", "wait 1.5");
        Assert.Equal("100", Object.FindObjectOfType<UIScoreCtrl>().GetComponentInChildren<Text>().text);
        m_Game.Play("wait 0.9", "press m_BtnJump");
        for (int i = 0; i < 600 && m_Game.Screen != "Sc12StageResult"; i++) m_Game.Play("frames 1");
        Assert.Equal(200, StageInfo._score);
    }

    [Fact]
    public void PauseStopsThePlayResumeGoesOnAndGivingUpReturnsToStageSelect()
    {
        var stage = Enter(1);
        var player = Object.FindObjectOfType<PlayerCtrl>().transform;
        m_Game.Play("press m_BtnPause");
        Assert.Equal(PlayState.Pause, stage._playState);
        var at = player.position;
        m_Game.Play("wait 1");
        Assert.Equal(at, player.position);

        m_Game.Play("press _btnAccept", "wait 0.5");
        Assert.Equal(PlayState.Play, stage._playState);
        Assert.NotEqual(at, player.position);

        // Giving up sends the failed result ("1") and goes back to stage select.
        m_Game.Play("press m_BtnPause", "press _btnReject");
        for (int i = 0; i < 300 && m_Game.Screen != "Sc10SelectStage"; i++) m_Game.Play("frames 1");
        Assert.Equal("Sc10SelectStage", m_Game.Screen);
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void WhenTheTimeRunsOutContinueWantsGoldAndGivingUpReturnsToStageSelect()
    {
        var stage = Enter(2);   // stars out of reach without a jump, 30 seconds
        m_Game.Play("wait 31");
        Assert.Equal(PlayState.Finished, stage._playState);
        Assert.Equal("0", Object.FindObjectOfType<UITimerCtrl>().GetComponentInChildren<Text>().text);
        Random.InitState(1);    // a draw over 0.2: no rewarded movie offered in place of gold
        m_Game.Play("wait 3");
        Assert.Equal("はい", TextOf("_txtAccept"));

        var user = new UserDataCtrl().getUser();
        Assert.True(user.money + user.money_free < AppDefine.instance._nums._continueStage);
        m_Game.Play("press _btnAccept", "wait 1");
        Assert.NotNull(GameObject.Find("StoreDetail"));

        m_Game.Play("press _btnCansel", "wait 1", "press _btnReject");
        for (int i = 0; i < 300 && m_Game.Screen != "Sc10SelectStage"; i++) m_Game.Play("frames 1");
        Assert.Equal("Sc10SelectStage", m_Game.Screen);
        Assert.Empty(m_Game.Faults);
    }

    static bool GoalOpen() { return Object.FindObjectOfType<GoalCtrl>().canGaol(); }

    [Fact]
    public void AClearKeyStageOpensItsGoalWhenAllItsKeysAreTaken()
    {
        Enter(4);   // two keys, a gunny bag, a treasure box and a drop item before the goal
        m_Game.Play("wait 1");
        Assert.False(GoalOpen());
        m_Game.Play("wait 1.5");
        Assert.True(GoalOpen());
        m_Game.Play("wait 3");
        Assert.Equal("x01", TextOf("m_Item1"));
        Assert.True(Object.FindObjectOfType<UITreasureCtrl>() != null);
        for (int i = 0; i < 600 && m_Game.Screen != "Sc12StageResult"; i++) m_Game.Play("frames 1");
        Assert.Equal("Sc12StageResult", m_Game.Screen);
    }

    [Fact]
    public void AGimmickStageOpensItsGoalWhenAllItsTriggersAreOn()
    {
        Enter(5);   // two toggles before the goal
        m_Game.Play("wait 1");
        Assert.False(GoalOpen());
        m_Game.Play("wait 2");
        Assert.True(GoalOpen());
        for (int i = 0; i < 600 && m_Game.Screen != "Sc12StageResult"; i++) m_Game.Play("frames 1");
        Assert.Equal("Sc12StageResult", m_Game.Screen);
    }

    [Fact]
    public void OnALifeStageEachHitCostsALifeAndTheLastOneFails()
    {
        var stage = Enter(3);   // three lives, an enemy coming, the goal out of reach without jumps
        Assert.Equal("x3", TextOf("m_Life"));
        m_Game.Play("wait 3");
        Assert.Equal("x2", TextOf("m_Life"));
        for (int i = 0; i < 900 && stage._playState == PlayState.Play; i++) m_Game.Play("frames 1");
        Assert.Equal(PlayState.Finished, stage._playState);
        Assert.Equal("x0", TextOf("m_Life"));
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void TheStageObjectsTakeThePlayerRoundTheTowersToTheGoal()
    {
        // A toggle lets a ladder down to the second dial, where a switch sets an enemy loose (one hit);
        // a pitfall drops the player to the third, a button puts a rock in the way that breaks and turns
        // the player back onto a spring; the ladder leads up again to a portal to the second tower,
        // where a follower joins on the way to the goal.
        var stage = Enter(6);
        var player = Object.FindObjectOfType<PlayerCtrl>();
        var dials = new System.Collections.Generic.List<string>();
        int followers = 0, enemies = 0, rocks = 0;
        bool broken = false, secondTower = false;
        for (int i = 0; i < 1500 && stage != null && stage._playState == PlayState.Play; i++)
        {
            m_Game.Play("frames 1");
            var dial = player._currentDial == null ? "-" : player._currentDial.name;
            if (dials.LastOrDefault() != dial) dials.Add(dial);
            int r = Object.FindObjectsOfType<ObstacleCtrl>().Length;
            broken |= r < rocks;
            rocks = r;
            enemies = Object.FindObjectsOfType<EnemyCtrl>().Length;
            followers = player._followerCount;
            secondTower |= player.transform.position.x > 10f;
        }
        Assert.Equal(new[] { "-", "Dial_001", "Dial_002", "Dial_001", "Dial_000" }, dials);
        Assert.True(broken);
        Assert.Equal(2, enemies);   // the switch pressed on the way down and on the way back
        Assert.True(secondTower);
        Assert.Equal(1, followers);
        for (int i = 0; i < 600 && m_Game.Screen != "Sc12StageResult"; i++) m_Game.Play("frames 1");
        Assert.Equal(199, StageInfo._score);
        Assert.Empty(m_Game.Faults);
    }
}
