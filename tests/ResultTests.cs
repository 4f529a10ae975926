// Stage result (Sc12StageResult): a cleared stage's result played as Player/ does, then the server's rules it shows.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

[Collection("Game")]
public class ResultTests
{
    readonly GameFixture m_Game;

    public ResultTests(GameFixture game) { m_Game = game; }

    // The digits of a counted-up number as laid out, highest first.
    static string Digits(string group)
    {
        return string.Concat(GameObject.Find(group).GetComponentsInChildren<Text>().Select(t => t.text));
    }

    static Button Active(string name)
    {
        return Object.FindObjectsOfType<Button>().LastOrDefault(b => b.name == name && b.gameObject.activeInHierarchy && b.interactable);
    }

    // Stage 1 from stage select (AP full first), played until its result screen's buttons can be pressed.
    List<string> ClearStage1()
    {
        m_Game.Home();
        FullAP();
        m_Game.Play("call AppSceneManager.changeScene 4", "wait 5", "press StageButtonCtrl(Clone)#1", "wait 2", "press _btnAccept");
        return ToTheButtons();
    }

    // The result's panels, each shown (its texts kept) and closed with OK, until the screen's buttons can be pressed.
    List<string> ToTheButtons()
    {
        Random.InitState(1);    // a draw over 0.1: no movie ad offered after the result
        for (int i = 0; i < 3000 && m_Game.Screen != "Sc12StageResult"; i++) m_Game.Play("frames 1");
        m_Game.Play("wait 1");
        var panels = new List<string>();
        for (int i = 0; i < 3000 && Active("m_BtnRetry") == null; i++)
        {
            m_Game.Play("frames 1");
            if (Active("_btnOK") == null) continue;
            panels.Add(string.Join("|", Object.FindObjectOfType<CommonDGPopupCtrl>().GetComponentsInChildren<Text>().Select(t => t.text)));
            m_Game.Play("press _btnOK", "wait 1");
        }
        Assert.Equal("Sc12StageResult", m_Game.Screen);
        return panels;
    }

    [Fact]
    public void AClearedStageCountsUpItsResultAndGoesBackToStageSelectWithTheNextStageOpen()
    {
        int coin = User.coin;
        var panels = ClearStage1();
        var result = StageInfo._stageResultData;
        Assert.Equal("200", Digits("m_Scores"));
        Assert.Equal(result._bonusScore.ToString(), Digits("m_Bonuses"));
        Assert.Equal(result._stageCoin.ToString(), Digits("m_Coins"));
        Assert.True(result._bonusScore > 0 && result._stageCoin > 0);
        var stars = Object.FindObjectOfType<Sc12StageResult>().transform.Find("m_Stars").GetComponentsInChildren<Animator>();
        Assert.Equal(new[] { true, true, false }, stars.Select(a => a.GetCurrentAnimatorStateInfo(0).IsName("ResultStar")));

        // The stage's ingredient, then each incentive (a first clear's coins), each on its own panel.
        Assert.Contains("x1", panels[0].Split('|'));
        Assert.Equal(result._incentives.Count + 1, panels.Count);
        int given = result._incentives.Where(x => x.incentive_cd == "COIN").Sum(x => x.incentive_num);
        Assert.Equal(coin + result._stageCoin + given, User.coin);

        m_Game.Play("press m_BtnToSelectStage", "wait 5");
        Assert.Equal("Sc10SelectStage", m_Game.Screen);
        Assert.True(Object.FindObjectsOfType<StageButtonCtrl>().Single(b => b._entity.stage_id == 2).GetComponent<Button>().interactable);
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void AStageWithATreasureBoxShowsTheBagsAndTheBoxPicked()
    {
        m_Game.Home();
        m_Game.Play("call AppSceneManager.changeScene 4", "wait 5");
        StageInfo._stageId = 4;     // as stage select hands it over
        m_Game.Play("call AppSceneManager.changeScene 6");
        var panels = ToTheButtons();
        Assert.Contains("x01", panels[0].Split('|'));
        Assert.Contains("銅の宝箱を手に入れた！\nホームで開けよう", panels[1].Split('|'));
        Assert.NotNull(Object.FindObjectOfType<UITreasureCtrl>());   // the box popped beside the coins
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void RetryStartsTheStageAgainForItsAP()
    {
        ClearStage1();
        int ap = User.ap;
        m_Game.Play("press m_BtnRetry", "wait 2", "press _btnAccept", "wait 5");
        Assert.Equal("Sc11Stage", m_Game.Screen);
        Assert.Equal(ap - 1, User.ap);
        Assert.Empty(m_Game.Faults);
        FullAP();
    }
}

// The result the server stand-in gives, for a new user of its own.
public class ResultRulesTests : IClassFixture<ServerFixture>
{
    public ResultRulesTests(ServerFixture server)
    {
        server.Fresh();
        Harness.Add<VALVINOR.PlayerPrefsManagement.SaveData>();
        TUserVEntity.s_DataList = null;
        Harness.Run(new UserDataCtrl().requestNewUserAsync());
    }

    static StageResultData Send(string cd, int stageId, int score, Dictionary<string, int> bags = null, string treasure = "")
    {
        return (StageResultData)Harness.Run(new ResultDataCtrl().sendResultDataAsync(cd, stageId, score, 10,
            bags ?? new Dictionary<string, int>(), treasure, new Dictionary<string, int>()));
    }

    [Fact]
    public void AClearGivesItsCoinsBonusIngredientsAndTheBoxPickedAFailNothing()
    {
        var fail = Send("1", 1, 0);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { fail._stageStarNum, fail._stageCoin, fail._bonusScore });
        Assert.Empty(fail._ingredients);

        int coin = new UserDataCtrl().getUser().coin, held = new UserDataCtrl().getUser().ingredient_num;
        var result = Send("0", 1, 250, new Dictionary<string, int> { { "GB001", 1 }, { "GB002", 1 } }, "TB001");
        Assert.Equal(2, result._stageStarNum);
        Assert.Equal(new[] { 100, 35 }, new[] { result._bonusScore, result._stageCoin });   // 10 seconds left; a coin for 10 points
        Assert.Equal("IGD001:4", string.Join(",", result._ingredients.Select(i => i.ingredient_cd + ":" + i.ingredient_num)));
        Assert.Equal(new[] { "COIN" }, result._incentives.Select(i => i.incentive_cd));
        Assert.Equal(coin + 35 + 100, result._user.coin);
        Assert.Equal(held + 4, result._user.ingredient_num);
        Harness.Run(TreasureChestDataCtrl.Instance.loadAsync(result._user.user_id, "", false, null));
        var box = TUserTreasureBoxList.s_DataList.Last();
        Assert.Equal("TB001 1 60", box.treasure_cd + " " + box.unlock_state_type + " " + box.lock_time);   // locked, an hour to open

        Assert.Empty(Send("0", 1, 250)._incentives);   // the first clear's coins once
    }

    [Fact]
    public void AllTheStarsOfAnAreaReleaseItAndOpenTheNextAreasFirstStage()
    {
        Assert.Equal("0", Send("0", 1, 300)._releaseType);
        Assert.Equal("0", Send("0", 2, 300)._releaseType);
        Assert.Equal("0", Send("0", 3, 200)._releaseType);   // two stars
        Assert.Equal("2", Send("0", 3, 300)._releaseType);
        Assert.Equal("0", Send("0", 3, 300)._releaseType);   // once
        Send("0", 101, 300);
        Assert.Equal("0", Send("0", 102, 300)._releaseType);   // an event map's area: the client marks it cleared

        var select = new SelectStageDataCtrl();
        Harness.Run(select.loadStageDataAsync(false));
        Assert.Equal("0", select.getArea(1).area_lock_state);
        Assert.Contains(4, select.getUserStageList().Select(s => s.stage_id));
    }
}
