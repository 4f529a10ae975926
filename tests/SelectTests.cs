// Map and stage select (Sc14SelectMap, Sc10SelectStage), played as Player/ does, then the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VALVINOR.PlayerPrefsManagement;
using Xunit;
using static GameFixture;

[Collection("Game")]
public class SelectTests
{
    readonly GameFixture m_Game;

    public SelectTests(GameFixture game) { m_Game = game; }

    // The stage buttons shown: "number:tappable".
    static string[] StageButtons()
    {
        return Object.FindObjectsOfType<StageButtonCtrl>().Where(b => b.gameObject.activeInHierarchy)
            .Select(b => b._entity.stage_no + ":" + b.GetComponent<Button>().interactable).ToArray();
    }

    // Home, then the map select screen.
    void ToMapSelect()
    {
        m_Game.Home();
        m_Game.Play("call Sc06Home.onClickBtnToSelectStage", "wait 5");
        Assert.Equal("Sc14SelectMap", m_Game.Screen);
    }

    // The first map's stages, chosen from the map list and its globe; AP full.
    void ToStageSelect()
    {
        ToMapSelect();
        FullAP();
        m_Game.Play("press m_BtnOpenMapList", "wait 1", "press m_Button#1", "wait 2", "tap 375 667", "press m_TouchMapArea", "wait 5");
        Assert.Equal("Sc10SelectStage", m_Game.Screen);
    }

    [Fact]
    public void TheMapListPicksAMapAndATapOnItsGlobeOpensItsStages()
    {
        ToMapSelect();
        Assert.Equal("Map 2", TextOf("m_MapName"));
        m_Game.Play("press m_BtnOpenMapList", "wait 1");
        Assert.Equal(new[] { "Map 1", "Map 2" }, Texts("m_Text"));
        m_Game.Play("press m_Button#1", "wait 2");
        Assert.Equal("Map 1", TextOf("m_MapName"));

        m_Game.Play("tap 40 40", "press m_TouchMapArea", "wait 1");
        Assert.Equal("Sc14SelectMap", m_Game.Screen);
        m_Game.Play("tap 375 667", "press m_TouchMapArea", "wait 5");
        Assert.Equal("Sc10SelectStage", m_Game.Screen);
        Assert.Equal("Area 1", TextOf("_label"));
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void AStageChosenWithABoostSpendsAPAndStartsTheStage()
    {
        var errors = new List<string>();
        Application.LogCallback onLog = (m, s, t) => { if (t == LogType.Error) errors.Add(m); };
        ToStageSelect();
        // (stage 2 opens once another test has cleared stage 1)
        Assert.Equal(new[] { "1:True", "3:False" }, StageButtons().Where(b => !b.StartsWith("2:")));
        m_Game.Play("press StageButtonCtrl(Clone)#1", "wait 2");
        Assert.Equal("Stage 1-1", TextOf("_title"));
        m_Game.Play("press SelectBoostButtonCtrl(Clone)#1", "wait 1");
        Assert.Equal(new[] { "BST001" }, Object.FindObjectOfType<SelectBoostPanelCtrl>().getSelectedBoosts().Select(b => b.item_cd));
        m_Game.Play("press SelectBoostButtonCtrl(Clone)#2", "wait 1");
        Assert.Contains("Barrier x1", Texts("_title"));
        // With the gold it shows bought, the offer takes that gold for the barrier; coins stay.
        var u = User;
        BuyGold(int.Parse(TextOf("_priceText")));
        m_Game.Play("press _btnCansel", "wait 1", "press SelectBoostButtonCtrl(Clone)#2", "wait 1", "press _btnAccept#2", "wait 3");
        Assert.Equal(new[] { u.coin, u.money + u.money_free }, new[] { User.coin, User.money + User.money_free });

        int ap = User.ap;
        Application.logMessageReceived += onLog;
        m_Game.Play("press _btnAccept", "wait 5");
        Application.logMessageReceived -= onLog;
        Assert.Equal("Sc11Stage", m_Game.Screen);
        Assert.Equal(ap - 1, User.ap);
        Assert.DoesNotContain(errors, e => e.StartsWith("Coroutine couldn't be started"));
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void WithNoAPLeftTheStageIsRefusedAndTheBuyAPPanelOpens()
    {
        ToStageSelect();
        bool refused = false;
        for (int i = 0; i < 6 && !refused; i++) Harness.Run(new UserDataCtrl().consumeAPAsync(() => refused = true));
        Assert.True(refused);
        Assert.Equal(0, User.ap);

        Random.InitState(1);    // a draw over 0.2: no rewarded movie offered in place of AP
        m_Game.Play("press StageButtonCtrl(Clone)#1", "wait 2", "press _btnAccept", "wait 3");
        Assert.Equal("Sc10SelectStage", m_Game.Screen);
        Assert.Equal("しょう油回復", TextOf("_title"));
        Assert.Equal("ぐでたまゴールドが足りません。", TextOf("m_BuyMessage"));
        // Short of gold the buy is refused; with 10 gold more (a paid store purchase) it takes them for full AP.
        int gold = User.money + User.money_free;
        Harness.Run(new UserDataCtrl().buyAPAsync(() => { }, null));
        Assert.Equal(0, User.ap);
        BuyGold(10);
        Harness.Run(new UserDataCtrl().buyAPAsync(() => { }, null));
        Assert.Equal(new[] { 5, gold }, new[] { User.ap, User.money + User.money_free });
    }

    [Fact]
    public void TheEventMapListsItsStages()
    {
        ToMapSelect();
        m_Game.Play("press m_BtnToEventStage", "wait 5");
        Assert.Equal("Sc10SelectStage", m_Game.Screen);
        Assert.Equal("Event Area", TextOf("_label"));
        Assert.Equal(new[] { "1:True", "2:False" }, StageButtons());
        Assert.Empty(m_Game.Faults);
    }
}

// The area unlock against the server stand-in, for a new user of its own.
public class AreaUnlockTests : IClassFixture<ServerFixture>
{
    public AreaUnlockTests(ServerFixture server)
    {
        server.Fresh();
        Harness.Add<SaveData>();
        TUserVEntity.s_DataList = null;
    }

    [Fact]
    public void AnUnlockTakesItsCostAndOpensTheNextAreasFirstStage()
    {
        var users = new UserDataCtrl();
        var select = new SelectStageDataCtrl();
        Harness.Run(users.requestNewUserAsync());
        Assert.Equal("1", Harness.Run(select.unlockAreaFPAsync()).ToString());
        Assert.Equal("1", Harness.Run(select.unlockAreaGGAsync()).ToString());

        // 50 gold, as a paid store purchase credits it.
        Harness.Run(new DataCtrl().POSTAsync("s/ssmp", new Dictionary<string, object> { { "store_product_id", 2 } }));
        Assert.Equal("0", Harness.Run(select.unlockAreaGGAsync()).ToString());
        Assert.Equal(30, users.getUser().money);
        Harness.Run(select.loadStageDataAsync(false));
        Assert.Equal(new[] { "0", "1" }, new[] { 1, 2 }.Select(a => select.getArea(a).area_lock_state));
        Assert.Contains(4, select.getUserStageList().Select(s => s.stage_id));
    }
}
