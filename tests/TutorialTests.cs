// A new user's tutorial, played as the start plays it: from home's first popup through the first
// stage, its result and stage select, home and the collections, to the last step, which marks it done.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class TutorialTests
{
    readonly GameFixture m_Game;

    public TutorialTests(GameFixture game) { m_Game = game; }

    static string Current { get { return SceneCtrl.GetInstance()._currentTutorialCd; } }

    // The tutorial popup's OK until the current step is the one given (or the steps run out).
    void OkUntil(string tutorialCd)
    {
        for (int i = 0; i < 30 && Current != tutorialCd; i++)
            m_Game.Play(GameObject.Find("_btnOK") != null ? "press _btnOK" : "frames 1", "wait 2");
        Assert.Equal(tutorialCd, Current);
    }

    [Fact]
    public void ANewUsersTutorialPlaysFromHomeThroughTheFirstStageToItsEnd()
    {
        // A new device: the example's first start registers a user and meets home's first step.
        m_Game.Server.Fresh();
        TUserVEntity.s_DataList = null;
        Player.Boot.Start();
        var example = File.ReadAllLines(Path.Combine(Harness.RepoRoot, "Player", "example.txt"));
        m_Game.Play(example.TakeWhile(l => !l.StartsWith("press m_BtnToMenu")).ToArray());
        Assert.Equal("TT003", Current);

        // Stage select points at the first stage; the stage plays its own step.
        m_Game.Play("call Sc06Home.onClickBtnToSelectStage", "wait 5", "press m_BtnOpenMapList", "wait 1", "press m_Button#1", "wait 2",
            "tap 375 667", "press m_TouchMapArea", "wait 5", "press _btnOK", "wait 2");
        Assert.Equal("TT171", Current);
        m_Game.Play("press StageButtonCtrl(Clone)#1", "wait 2", "press _btnAccept", "wait 6", "press _btnOK", "wait 1");
        for (int i = 0; i < 900 && m_Game.Screen != "Sc12StageResult"; i++) m_Game.Play("frames 1");

        // The first clear's steps lead to stage select, whose step waits for the next area to open,
        // then home and on to the collections, where the avatar it gave is shown.
        OkUntil("TT205");
        Assert.Equal("Sc10SelectStage", m_Game.Screen);
        OkUntil("TT212");
        Assert.Equal("Sc20Collections", m_Game.Screen);
        m_Game.Play("press m_Button#2", "wait 5");
        OkUntil("");
        Assert.Equal("1", new UserDataCtrl().getUser().tutorial_type);
        Assert.Equal("Sc06Home", m_Game.Screen);
        Assert.Empty(m_Game.Faults);
    }
}
