// Device transfer, options, user info and the back button, played as the start plays them, and the
// server stand-in's refusals they rest on.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VALVINOR.PlayerPrefsManagement;
using Xunit;
using static GameFixture;

[Collection("Game")]
public class DeviceTests
{
    readonly GameFixture m_Game;

    public DeviceTests(GameFixture game) { m_Game = game; }

    // The ID input popup of Sc05MobileSwitch, filled and sent.
    void SendTransfer(string id, string password)
    {
        m_Game.Play("call Sc05MobileSwitch.onClickBtnToButton 4", "input _textIDInput " + id, "call IdIssuanceInputCtrl.changeIDValue",
            "input _textPasswordInput " + password, "call IdIssuanceInputCtrl.changePasswordValue", "press _btnOK", "wait 2");
    }

    [Fact]
    public void AnIssuedIdIsShownAndAnotherDeviceTakesTheUserWithTheRightPassword()
    {
        m_Game.Home();
        int userId = new UserDataCtrl().getUser().user_id;
        // From home the path goes through the menu back to the title, then opens the transfer
        // screen, where button 0 issues an ID once it is accepted.
        m_Game.Play("press m_BtnToMenu", "wait 3", "call Sc70Menu.onClickBtnToTittle", "wait 3",
            "call Sc03Title.onClickBtnToMobileSwitch", "wait 3", "call Sc05MobileSwitch.onClickBtnToButton 0", "press _btnAccept", "wait 2");
        string id = TextOf("_textInheritanceNumber"), password = TextOf("_textPasswordNumber");
        Assert.False(string.IsNullOrEmpty(id));
        // The password on screen must equal the mobile_switch_pass stored in the local user row.
        Assert.Equal(new UserDataCtrl().getUser().mobile_switch_pass, password);
        m_Game.Play("call Sc05MobileSwitch.onClickBtnToButton 2", "wait 1");
        // Buttons 2 and 3 copy the ID and the password, and the test reads them back from
        // AndroidJavaObject.Clipboard.
        Assert.Equal(id, AndroidJavaObject.Clipboard);
        m_Game.Play("press _btnOK", "call Sc05MobileSwitch.onClickBtnToButton 3", "wait 1");
        Assert.Equal(password, AndroidJavaObject.Clipboard);
        m_Game.Play("press _btnOK");

        // Device B: a new data folder.
        m_Game.Server.Fresh();
        // The cached user rows are dropped before the second boot, so device B starts without
        // device A's user in memory.
        TUserVEntity.s_DataList = null;
        Player.Boot.Start();
        m_Game.Play("wait 32", "press _btnAccept", "wait 1", "call Sc03Title.onClickBtnToMobileSwitch", "wait 3");
        // A password with one extra character must be refused with the error popup, and the
        // correct one is sent only afterwards.
        SendTransfer(id, password + "x");
        Assert.True(Shown("IDInputErrorDGPopup"));
        m_Game.Play("press _btnOK");
        SendTransfer(id, password);
        Assert.True(Shown("IdIssuanceFinishDGPopup"));
        m_Game.Play("press _btnOK", "wait 40");
        Assert.Equal("Sc03Title", m_Game.Screen);
        // After the transfer, device B's local user has device A's user_id.
        Assert.Equal(userId, new UserDataCtrl().getUser().user_id);
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void TheOptionsTurnTheBgmOffAndOnAndKeepItAndThePushToggleShowsTheDevicesPermission()
    {
        m_Game.Home();
        m_Game.Play("press m_BtnToMenu", "wait 3", "call Sc70Menu.onClickBtnToOptionSetting", "wait 3");
        var title = Sc03Title.Instance;
        // The BGM flag is read from SaveData under the title's prefix and key, with false as the
        // default if it has never been set.
        bool before = SaveData.GetInstance().get(title._prefix, title._keyB, false);
        m_Game.Play("press ToggleBGM", "call Sc77OptionSetting.onClickBtnToBGM ToggleBGM");
        Assert.Equal(!before, SaveData.GetInstance().get(title._prefix, title._keyB, false));
        m_Game.Play("press _backButton", "wait 3", "call Sc70Menu.onClickBtnToOptionSetting", "wait 3");
        // When the option screen is opened again, its toggle shows the saved value and not a
        // default.
        Assert.Equal(!before, GameObject.Find("ToggleBGM").GetComponent<Toggle>().isOn);
        m_Game.Play("press ToggleBGM", "call Sc77OptionSetting.onClickBtnToBGM ToggleBGM");
        Assert.Equal(before, SaveData.GetInstance().get(title._prefix, title._keyB, false));

        // The push toggle opens the device's settings, where the user flips the permission; back in the app it shows it.
        var push = GameObject.Find("TogglePush").GetComponent<Toggle>();
        bool on = push.isOn;
        // Each round of press, handler, pause and resume leaves the toggle opposite to where it
        // started, so two rounds restore it.
        m_Game.Play("press TogglePush", "call Sc77OptionSetting.onClickBtnToPushNotification TogglePush", "pause", "resume");
        Assert.Equal(!on, push.isOn);
        m_Game.Play("press TogglePush", "call Sc77OptionSetting.onClickBtnToPushNotification TogglePush", "pause", "resume");
        Assert.Equal(on, push.isOn);
        Assert.Empty(m_Game.Faults);
    }

    [Fact]
    public void UserInfoRefusesAForbiddenNameAndAnUnownedAvatarAndChangesTheComment()
    {
        m_Game.Home();
        var name = new UserDataCtrl().getUser().user_name;
        m_Game.Play("press m_BtnToMenu", "wait 3", "call Sc70Menu.onClickBtnToUserInfo", "wait 3",
            "call Sc71UserInfo.onClickBtnToChange 1", "input _textInput", "call UserInfoChangeDetailCtrl.changeValue");
        // Several _btnOK buttons can exist at once, so this takes the last active one, the
        // popup's; with empty input it must not be pressable.
        Assert.False(Object.FindObjectsOfType<Button>().Last(b => b.name == "_btnOK" && b.gameObject.activeInHierarchy).interactable);
        // The forbidden name is refused with an error title, and the stored user_name stays as it
        // was.
        m_Game.Play("input _textInput badword", "call UserInfoChangeDetailCtrl.changeValue", "press _btnOK", "wait 2");
        Assert.Equal("入力禁止文字", TextOf("_title"));
        Assert.Equal(name, new UserDataCtrl().getUser().user_name);

        // A random six-character suffix makes this comment differ from any comment already stored,
        // so the asserts cannot pass on an old value.
        var comment = "Hi " + System.Guid.NewGuid().ToString("N").Substring(0, 6);
        m_Game.Play("press _btnOK", "call Sc71UserInfo.onClickBtnToChange 2", "input _textInput " + comment,
            "call UserInfoChangeDetailCtrl.changeValue", "press _btnOK", "wait 2", "press _btnOK");
        Assert.Equal(comment, new UserDataCtrl().getUser().comment);
        Assert.Equal(comment, TextOf("_comment"));

        // The third avatar (Baker) is never owned; the cooking test makes the second (Chef) owned.
        m_Game.Play("call Sc71UserInfo.onClickBtnToChange 3", "wait 2", "press _btnAvatar#3", "press _btnAccept", "wait 2");
        // Choosing an avatar the user doesn't own gives an error title, and avatar_cd stays
        // AVT0001.
        Assert.Equal("アイコン変更エラー", TextOf("_title"));
        Assert.Equal("AVT0001", new UserDataCtrl().getUser().avatar_cd);
    }

    [Fact]
    public void ATransferIdServesOnceAndACancelledOneServesNone()
    {
        m_Game.Home();
        var ctrl = MobileSwitchDataCtrl.Instance;
        int userId = new UserDataCtrl().getUser().user_id, code = -1;
        // The callback stores the result code; code stays -1 until the first reply arrives.
        UnityEngine.Events.UnityAction<int, int> answer = (c, type) => code = c;

        Harness.Run(ctrl.saveAsync(userId, "Japanese", 0, "", "", answer));
        string id = new UserDataCtrl().getUser().mobile_switch_id, password = new UserDataCtrl().getUser().mobile_switch_pass;
        // Type 0 issues an ID and password to the user. Type 2 with that pair transfers the user
        // and returns 0 the first time, and 1 when the same pair is used again.
        Harness.Run(ctrl.saveAsync(0, "Japanese", 2, id, password, answer));
        Assert.Equal(0, code);
        Harness.Run(ctrl.saveAsync(0, "Japanese", 2, id, password, answer));
        Assert.Equal(1, code);

        Harness.Run(ctrl.saveAsync(userId, "Japanese", 0, "", "", answer));
        id = new UserDataCtrl().getUser().mobile_switch_id;
        password = new UserDataCtrl().getUser().mobile_switch_pass;
        // Type 1 cancels the issued ID, which clears mobile_switch_id, so the old pair then
        // returns 1 on its first use.
        Harness.Run(ctrl.saveAsync(userId, "Japanese", 1, "", "", answer));
        Assert.Equal(0, code);
        Assert.Equal("", new UserDataCtrl().getUser().mobile_switch_id);
        Harness.Run(ctrl.saveAsync(0, "Japanese", 2, id, password, answer));
        Assert.Equal(1, code);
    }

    [Fact]
    public void TheBackButtonShowsTheScreensLabelAndGoesBack()
    {
        m_Game.Home();
        // Home shows no back button, while the menu and user info screens show one with their own
        // label.
        Assert.False(Shown("_backButton"));
        m_Game.Play("press m_BtnToMenu", "wait 3", "call Sc70Menu.onClickBtnToUserInfo", "wait 3");
        Assert.Equal("ユーザー情報", TextOf("_label"));
        m_Game.Play("press _backButton", "wait 3");
        Assert.Equal("Sc70Menu", m_Game.Screen);
        Assert.Equal("メニュー", TextOf("_label"));
        m_Game.Play("press _backButton", "wait 3");
        Assert.Equal("Sc06Home", m_Game.Screen);
        Assert.Empty(m_Game.Faults);
    }
}
