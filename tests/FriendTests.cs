// Friends (Sc75Friends) and invitation (Sc76Invitation), played as the start plays them, with a second
// user registered in the game for the friend jobs.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Game")]
public class FriendTests
{
    readonly GameFixture m_Game;

    public FriendTests(GameFixture game) { m_Game = game; }

    /// <summary>
    /// GameObject.Find returns the first active object with that name, so this reads whichever Text
    /// is found first.
    /// </summary>
    static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    static FriendBarCtrl[] Bars(string list) { return GameObject.Find(list).GetComponentsInChildren<FriendBarCtrl>(); }

    void ToFriends()
    {
        m_Game.Play("press m_BtnToMenu", "wait 3", "call Sc70Menu.onClickBtnToFriends", "wait 3");
        Assert.Equal("Sc75Friends", m_Game.Screen);
    }

    [Fact]
    public void ASearchedUserIsAskedApprovedSentALifeOnceAndUnfriended()
    {
        m_Game.Home();
        var a = new UserDataCtrl().getUser();
        // The second user: registered as the title registers a new one, in this game's data folder.
        Harness.Run(new UserDataCtrl().requestNewUserAsync());
        var b = new UserDataCtrl().getUser();
        Assert.NotEqual(a.user_id, b.user_id);

        ToFriends();
        m_Game.Play("call Sc75Friends.changeTab 3", "input _textInputField " + a.inquiry_id, "call Sc75Friends.onClickBtnFriendSerch", "wait 2",
            "press _buttonApplication", "wait 1", "press _btnAccept", "wait 2");
        Assert.Equal("フレンド申請を行いました。", Text("_message"));

        m_Game.Home();
        ToFriends();
        m_Game.Play("press _btnOK", "call Sc75Friends.changeTab 2", "wait 2", "press _buttonApproval", "wait 1", "press _btnAccept", "wait 2",
            "press _btnOK", "call Sc75Friends.changeTab 0", "wait 2");
        // Once the request is approved, the friend list shows both rows, including the player's
        // own, with a listed first.
        Assert.Equal(new[] { "ID:" + a.inquiry_id, "ID:" + b.inquiry_id }, Bars("FriendList").Select(x => x._friendId.text));
        // The stamp count is read from a's row before the life is sent, to compare with the
        // counter afterwards.
        int stamps = a.friend_stamp_num;

        // Sending a life from the second bar relabels that bar, disables its button and raises the
        // stamp counter by one.
        m_Game.Play("press _buttonDifferentiate#2", "wait 2");
        Assert.Equal("送信済み", Bars("FriendList")[1]._textDifferentiate.text);
        Assert.False(Bars("FriendList")[1]._buttonDifferentiate.interactable);
        Assert.Equal("×" + (stamps + 1), Text("_textHaveFriendsStamp"));
        // A second send to the same user through the handler is refused with a message instead of
        // being sent again.
        m_Game.Play("press _btnOK", "call Sc75Friends.onClickBtnFriendDifferentiate " + b.user_id, "wait 2");
        Assert.Equal("おすそ分け送信済みです。", Text("_message"));

        // Cancelling the second bar removes b, leaving only a's row.
        m_Game.Play("press _btnOK", "press _buttonCancellation#2", "wait 1", "press _btnAccept", "wait 2");
        Assert.Equal("フレンドを解除しました。", Text("_message"));
        Assert.Equal(new[] { "ID:" + a.inquiry_id }, Bars("FriendList").Select(x => x._friendId.text));
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void TheOwnRowCannotBeActedOnAndEmptyListsSayItButASearchDoesNot()
    {
        m_Game.Home();
        var me = new UserDataCtrl().getUser();
        ToFriends();
        // Single fails unless the player's own row appears exactly once, and that row's buttons
        // must be disabled.
        var own = Bars("FriendList").Single(x => x._friendId.text == "ID:" + me.inquiry_id);
        Assert.False(own._buttonCancellation.interactable);
        Assert.False(own._buttonDifferentiate.interactable);

        m_Game.Play("call Sc75Friends.changeTab 1", "wait 2");
        // Tab 1 has no pending requests, so it shows the NotApplying text instead of bars.
        Assert.Equal("申請中のフレンドはいません。", Text("NotApplying"));

        // The server finds the player's own id; the client leaves it out.
        m_Game.Play("call Sc75Friends.changeTab 3", "input _textInputField " + me.inquiry_id, "call Sc75Friends.onClickBtnFriendSerch", "wait 2");
        // Searching for the player's own ID gives no bars, and the search button stays usable for
        // another search.
        Assert.Empty(Bars("SearchList"));
        Assert.True(GameObject.Find("_searchButton").GetComponent<Button>().interactable);
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void EachShareButtonPostsAndShowsItsResultAndLineFailureOpensItsPopup()
    {
        m_Game.Home();
        m_Game.Play("press m_BtnToMenu", "wait 3", "call Sc70Menu.onClickBtnToInvitation", "wait 3", "call Sc76Invitation.onMail", "wait 1");
        Assert.Equal("Mail通信結果：Result : NotAvailable", Text("_testCommunicationResult"));
        Assert.Null(GameObject.Find("ResultInvitationDetail(Clone)"));

        m_Game.Play("call Sc76Invitation.onLINE", "wait 1");
        Assert.Equal("Line通信結果：Result : NotAvailable", Text("_testCommunicationResult"));
        Assert.Equal("連携失敗", Text("_title"));
        Assert.StartsWith("LINEと連携できませんでした。", GameObject.Find("ResultInvitationDetail(Clone)").GetComponentInChildren<Text>().text);

        m_Game.Play("press _btnOK", "wait 1", "call Sc76Invitation.onTwitter", "wait 1");
        Assert.Equal("Twitter通信結果：Result : NotAvailable", Text("_testCommunicationResult"));
        m_Game.Play("call Sc76Invitation.OnFacebook", "wait 1");
        Assert.Equal("Facebook通信結果：Result : NotAvailable", Text("_testCommunicationResult"));
        Assert.Empty(m_Game.Faults);
    }
}
