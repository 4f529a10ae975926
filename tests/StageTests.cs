// Stage play (Sc11Stage): a stage played from its data with the player's commands, then the rules it rests on.
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class StageTests
{
    readonly GameFixture m_Game;

    public StageTests(GameFixture game) { m_Game = game; }

    // From home to the stage as stage select hands it over (its stage id, after it loaded the items).
    Sc11Stage Enter(int stageId)
    {
        m_Game.Home();
        m_Game.Play("call AppSceneManager.changeScene 7", "wait 5");
        m_Game.Faults.Clear();
        StageInfo._stageId = stageId;
        m_Game.Play("call AppSceneManager.changeScene 8", "wait 6");
        Assert.Equal("Sc11Stage", m_Game.Screen);
        return Object.FindObjectOfType<Sc11Stage>();
    }

    static string Text(string name)
    {
        return Object.FindObjectsOfType<UnityEngine.UI.Text>().Last(t => t.name == name && t.gameObject.activeInHierarchy).text;
    }

    [Fact]
    public void AScoreStageIsClearedFromItsData()
    {
        var stage = Enter(1);
        Assert.Equal(PlayState.Play, stage._playState);
        for (int i = 0; i < 600 && m_Game.Screen != "Sc12StageResult"; i++) m_Game.Play("frames 1");
        Assert.Empty(m_Game.Faults);

        // The player ran round the dial, picked the two stars (200 points) and reached the opened goal;
        // the result ("0") was sent and counted two stars, and the result screen opened.
        Assert.Equal("Sc12StageResult", m_Game.Screen);
        Assert.Equal(200, StageInfo._score);
        Assert.Equal(2, StageInfo._stageResultData._stageStarNum);
    }
}
