// Test helper: one server stand-in and one user registered once (Player/example.txt's first start, up
// to home) for the job tests of the collection "Game". Home() boots that user's copy as the start does
// and plays to the home screen; Play(...) then drives the game with the player's commands, frames run
// without the clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture> { }

public sealed class GameFixture : IDisposable
{
    public readonly ServerFixture Server = new ServerFixture();
    public readonly List<string> Faults = new List<string>();
    readonly string m_UserData;
    /// <summary>The coins the day's login bonus (Day 1, accepted on the first start) gave.</summary>
    public readonly int DayOneCoins;

    public GameFixture()
    {
        Player.Program.RealTime = false;
        EngineLoop.SettleRequests = true;
        Application.logMessageReceived += (message, stack, type) =>
        {
            if (type == LogType.Exception) Faults.Add(message + "\n" + stack);
        };
        m_UserData = Boot();
        var example = File.ReadAllLines(Path.Combine(Harness.RepoRoot, "Player", "example.txt"));
        Play(example.TakeWhile(l => !l.StartsWith("press m_BtnToMenu")).ToArray());
        Assert.Equal("Sc06Home", Screen);
        // The tutorial goes on on the stage screens: the registered user finishes it, and home opens
        // again with the day's login bonus, accepted.
        Harness.Run(new TutorialDataCtrl().sendTutorialLogAsync("TT999"));
        int coin = User.coin;
        Play("call AppSceneManager.changeScene 7", "wait 5", "press _btnOK", "wait 2");
        DayOneCoins = User.coin - coin;
        Assert.Equal("Sc06Home", Screen);
        PlayerPrefs.Save();
    }

    /// <summary>The current screen (the game's SceneBase).</summary>
    public string Screen
    {
        get
        {
            var scene = UnityEngine.Object.FindObjectOfType<SceneBase>();
            return scene == null ? "" : scene.name;
        }
    }

    // A fresh engine, the game's static state as a new process has it, the boot scene and a data
    // folder: a copy of the registered user's, or a new one.
    string Boot(string copyFrom = null)
    {
        Server.Fresh();
        ResetStatics();
        var data = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        if (copyFrom != null)
            foreach (var f in Directory.GetFiles(copyFrom)) File.Copy(f, Path.Combine(data, Path.GetFileName(f)), true);
        Faults.Clear();
        Player.Boot.Start();
        return data;
    }

    // Every static field of the game's types (and of the generic bases they close) back to its initial value.
    static void ResetStatics()
    {
        var types = new HashSet<Type>();
        foreach (var t in typeof(SceneBase).Assembly.GetTypes())
            for (var b = t; b != null && b.Assembly == t.Assembly; b = b.BaseType)
                if (!b.ContainsGenericParameters) types.Add(b);
        const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (var t in types)
        {
            foreach (var f in t.GetFields(Statics))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
        }
    }

    /// <summary>The registered user's game, booted and played to the home screen.</summary>
    public void Home()
    {
        Boot(m_UserData);
        Play("wait 32", "call Sc03Title.onClickBtnToLoading", "wait 8");
        Assert.Equal("Sc06Home", Screen);
    }

    /// <summary>The user as the client keeps it.</summary>
    public static TUserVEntity User { get { return new UserDataCtrl().getUser(); } }

    /// <summary>The user's AP back to full (5), as an AP recovery gives it.</summary>
    public static void FullAP() { Harness.Run(new UserDataCtrl().recoveryAPAsync(User.user_id, "ja", 5 - User.ap, true)); }

    /// <summary>That much gold more (tens of paid store purchases, Gold x10), the user then as the server keeps it.</summary>
    public static void BuyGold(int gold)
    {
        for (int i = 0; i < gold / 10; i++) Harness.Run(new DataCtrl().POSTAsync("s/ssmp", new Dictionary<string, object> { { "store_product_id", 1 } }));
        new UserDataCtrl().replaceUser((TUserVEntity)Harness.Run(new UserDataCtrl().getUserInfoAsync(User.user_id)));
    }

    /// <summary>The texts of the active Text objects of that name, in the order `show` prints them.</summary>
    public static string[] Texts(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.name == name && t.gameObject.activeInHierarchy).Select(t => t.text).ToArray();
    }

    /// <summary>The text of the last of them (the one made last: the popup on top), or null.</summary>
    public static string TextOf(string name) { return Texts(name).LastOrDefault(); }

    /// <summary>How many active objects have that name.</summary>
    public static int Count(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name && t.gameObject.activeInHierarchy);
    }

    public static bool Shown(string name) { return Count(name) > 0; }

    /// <summary>Runs the player's commands (Player.Program.Execute).</summary>
    public void Play(params string[] commands)
    {
        foreach (var c in commands) Player.Program.Execute(c);
    }

    public void Dispose() { Server.Dispose(); }
}
