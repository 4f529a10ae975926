// Home and missions, played as the start plays them: home's popups (avatar voice, news, presents,
// movie reward, chest), the mission tabs, and the daily rules they rest on (login bonus, movie rewards).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

[Collection("Game")]
public class HomeTests
{
    readonly GameFixture m_Game;

    public HomeTests(GameFixture game) { m_Game = game; }

    static int Live<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>().Count(x => x.gameObject.activeInHierarchy);
    }

    static int Unreceived() { var l = PresentDataCtrl.Instance.getPresentBoxList("0"); return l == null ? 0 : l.Count; }

    [Fact]
    public void HomesPopupsPlayTheVoiceListNewsAndPresentsAndGiveMovieAndChestRewards()
    {
        m_Game.Home();
        m_Game.Play(Enumerable.Repeat("press m_btnObject", 7).Concat(new[] { "wait 1" }).ToArray());
        Assert.False(string.IsNullOrEmpty(TextOf("m_voiceText")));

        // News: three items; the unread text one opens its detail and is marked read.
        m_Game.Play("press BtnNews", "wait 1");
        Assert.Equal(3, Live<IFButtonCtrl>());
        m_Game.Play("press m_Button#3", "wait 2");
        Assert.Equal("This game talks to a local stand-in server.", TextOf("_webviewIF"));
        Assert.Equal("1", InformationDataCtrl.Instance.getInfomationList().Single(i => i.info_id == 1).read_flg);

        // Presents: receive one, then all the others (100 coins, a gold egg, a soy sauce, a boost), given.
        var u = User;
        m_Game.Play("press _btnOK", "wait 1", "call IFPTViewPopupCtrl.onClickBtnToPT", "wait 1");
        int before = Unreceived();
        Assert.Equal(before, Live<PTButtonCtrl>());
        m_Game.Play("press m_Button#1", "wait 2");
        Assert.Equal(before - 1, Unreceived());
        m_Game.Play("press _btnOK", "wait 1", "call IFPTViewPopupCtrl.onClickBtnToAllPresent", "wait 2");
        Assert.Equal("一括受け取り：" + (before - 1) + "件", TextOf("m_PTNumTxt"));
        Assert.Equal(0, Unreceived());
        Assert.Equal(new[] { u.coin + 100, u.money_free + 10, u.ap + 1 }, new[] { User.coin, User.money_free, User.ap });
        // With none left, receiving all again is refused and nothing breaks.
        m_Game.Play("call IFPTViewPopupCtrl.onClickBtnToAllPresent", "wait 2");
        Assert.Empty(m_Game.Faults);
        m_Game.Play("press _btnOK", "wait 1", "press _btnOK", "wait 1");
        u = User;

        // Opened again, the presents' toggle turns the bulk receipt over once.
        m_Game.Play("press BtnNews", "wait 1", "call IFPTViewPopupCtrl.onClickBtnToPT", "wait 1", "press m_presentToggle", "wait 1");
        Assert.NotEqual(u.ap_auto_return, User.ap_auto_return);
        m_Game.Play("press _btnOK", "wait 1");

        // A movie reward: the day's count goes down and the reward shows, given.
        int movies = new UserDataCtrl().getUser().ads_home_cnt;
        m_Game.Play("press BtnMovie", "wait 1", "press _btnOK", "wait 2");
        Assert.Equal(movies - 1, new UserDataCtrl().getUser().ads_home_cnt);
        Assert.Equal("Soy sauce × 1", TextOf("m_CommonRewardCount"));
        Assert.Equal(u.ap + 1, User.ap);
        m_Game.Play("press _btnOK", "wait 1");
        u = User;

        // The chest (after its three tutorial pages): the unlocked box opens with its rewards, given; the
        // locked one starts unlocking, and saving its time with too little gold offers the store.
        m_Game.Play("press BtnChest", "wait 2", "press _btnOK#2", "wait 1", "press _btnOK#2", "wait 1", "press _btnOK#2", "wait 1",
            "press _buttonTreasure#1", "wait 3");
        Assert.Equal(new[] { "Coin", "Ingredient 1" }, new[] { "Item1/Name", "Item2/Name" }
            .Select(p => Object.FindObjectOfType<TreasureChestOpenDetailCtrl>().transform.Find(p).GetComponent<Text>().text));
        Assert.Equal(new[] { u.coin + 100, u.ingredient_num + 2 }, new[] { User.coin, User.ingredient_num });
        m_Game.Play("press _btnOK#2", "wait 2", "press _buttonTreasure#1", "wait 2");
        // The unlocking box counts down a minute a minute, also after the redraw on resume.
        m_Game.Play("wait 61", "pause", "resume", "wait 61");
        Assert.Equal("2時間59分", Texts("_textTimer")[0]);
        m_Game.Play("press _buttonTreasure#1", "wait 1", "press _btnOK#2", "wait 1");
        Assert.Contains("不足", TextOf("_textDescription"));
        // With the gold it lacks bought, the speed-up takes it all, free gold first.
        BuyGold(int.Parse(TextOf("_textNecessaryGold")) - User.money - User.money_free);
        m_Game.Play("press _btnReject", "wait 1", "press _buttonTreasure#1", "wait 1", "press _btnOK#2", "wait 2");
        Assert.Equal(new[] { 0, 0 }, new[] { User.money_free, User.money });
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void TheMissionTabsListTheirMissionsAndAClearedOneIsClaimed()
    {
        m_Game.Home();
        m_Game.Play("call Sc06Home.onClickBtnToMission", "wait 3");
        Assert.Equal("Sc07Mission", m_Game.Screen);
        var tabs = new[] { "m_MNSEToggle", "m_MNPYToggle", "m_MNORToggle", "m_MNARToggle" };
        foreach (var tab in tabs)
        {
            m_Game.Play("press " + tab, "wait 1");
            Assert.Equal(2, Live<MNButtonCtrl>());
            Assert.True(Shown(tab.Replace("Toggle", "parent")));
            Assert.Equal(new[] { tab }, tabs.Where(t => GameObject.Find(t).GetComponent<Toggle>().isOn));
        }
        // The avatar tab: the uncleared mission (listed first) does nothing; the cleared one is claimed.
        m_Game.Play("press m_Button#1", "wait 1");
        Assert.Null(GameObject.Find("MSDetailPopup"));
        Assert.Equal(1, UserMissionDataCtrl.Instance.getAvatarNum());
        int coin = User.coin;
        m_Game.Play("press m_Button#2", "wait 2");
        Assert.Equal("Coin × 100", TextOf("m_ItemTxt"));
        Assert.Equal(coin + 100, User.coin);
        Assert.Equal(0, UserMissionDataCtrl.Instance.getAvatarNum());
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void TheLoginBonusIsDueOnTheDaysFirstArrivalOnlyAndTheDaysMovieRewardsRunOut()
    {
        // The first start (the fixture's) received day 1, its 100 coins; this return home the same day shows none.
        Assert.Equal(100, m_Game.DayOneCoins);
        m_Game.Home();
        Assert.Null(GameObject.Find("LoginBonusPopup"));
        var days = LoginBonusDataCtrl.Instance.getUserLoginBonusBoxList().OrderBy(d => d.login_bonus_sort).Select(d => d.receipt_flg);
        Assert.Equal(new[] { "2", "0", "0", "0", "0", "0", "0" }, days);

        while (new UserDataCtrl().getUser().ads_home_cnt > 0)
            m_Game.Play("press BtnMovie", "wait 1", "press _btnOK", "wait 2", "press _btnOK", "wait 1");
        m_Game.Play("press BtnMovie", "wait 1");
        Assert.Equal("本日分は再生済みです", TextOf("_message"));
        Assert.False(GameObject.Find("MovieRewardPopup").GetComponent<CommonDGPopupCtrl>()._btnOK.enabled);
    }

    [Fact]
    public void TheWebViewControlsEditorItemsOpenItsPageAndCloseIt()
    {
        m_Game.Home();
        m_Game.Play("menu CommonWebViewCtrl Open", "wait 1");
        Assert.Equal(new[] { 1, 1 }, new[] { Live<CommonWebViewCtrl>(), Live<WebViewObject>() });
        Assert.Equal("利用規約", TextOf("_title"));
        m_Game.Play("menu CommonWebViewCtrl Close", "wait 1");
        Assert.Equal(new[] { 0, 0 }, new[] { Live<CommonWebViewCtrl>(), Live<WebViewObject>() });
        Assert.Empty(m_Game.Faults);
    }
}
