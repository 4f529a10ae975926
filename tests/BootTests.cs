// The game booted as the start boots it (Player.Boot), against the server stand-in.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance for every test, so this constructor boots the game again before each
/// one, while the ServerFixture is shared across the class.
/// </summary>
public class BootTests : IClassFixture<ServerFixture>
{
    readonly List<string> m_Screens = new List<string>();
    readonly List<string> m_Faults = new List<string>();

    public BootTests(ServerFixture server)
    {
        server.Fresh();
        Player.Program.RealTime = false;
        EngineLoop.SettleRequests = true;
        TUserVEntity.s_DataList = null;
        // Only logged exceptions are collected, and each test ends by asserting that none were
        // logged.
        Application.logMessageReceived += (message, stack, type) =>
        {
            if (type == LogType.Exception) m_Faults.Add(message);
        };
        Player.Boot.Start();
        // The listener is added after Boot.Start returns, so a scene change that finishes inside
        // Start is not recorded.
        AppSceneManager.GetInstance().addOnChangeSceneFinished(scene => m_Screens.Add(scene.GetType().Name));
    }

    [Fact]
    public void TheSplashSceneInitializesAndChangesSceneToAttention()
    {
        // This runs at most 3000 frames with a 1 ms pause after each, and stops as soon as
        // Sc02Attention has been recorded.
        for (int i = 0; i < 3000 && !m_Screens.Contains("Sc02Attention"); i++)
        {
            EngineLoop.RunFrame();
            System.Threading.Thread.Sleep(1);
        }

        // The whole list must match exactly, so no scene other than these two may have finished
        // loading.
        Assert.Equal(new[] { "Sc01Splash", "Sc02Attention" }, m_Screens);
        var scene = AppSceneManager.GetInstance().getCurrentSceneBase();
        Assert.IsType<Sc02Attention>(scene);
        Assert.Equal(BuildScenes.instance.getBuildScene("Sc02Attention")._index, AppSceneManager.GetInstance().getCurrentScene());
        Assert.Empty(m_Faults);
    }

    [Fact]
    public void ANewUserRegistersAtTheTitleAndReachesHome()
    {
        // Each script line is run in turn, and a false return from Execute stops the script at
        // that line, so the asserts below check only what was reached.
        foreach (var line in File.ReadAllLines(Path.Combine(Harness.RepoRoot, "Player", "example.txt")))
            if (!Player.Program.Execute(line)) break;

        // Only the first five screens are fixed; later lines may visit other screens as long as
        // the last one is Sc71UserInfo.
        Assert.Equal(new[] { "Sc01Splash", "Sc02Attention", "Sc03Title", "Sc04Loading", "Sc06Home" }, m_Screens.Take(5));
        Assert.Equal("Sc71UserInfo", m_Screens.Last());
        Assert.Equal("Taro", new UserDataCtrl().getUser().user_name);
        Assert.Empty(m_Faults);
    }
}
