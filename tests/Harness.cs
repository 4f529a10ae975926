// Test helper: runs the engine stand-in for a test (a fresh data folder, frames until a coroutine ends).
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal class TestHost : MonoBehaviour { }

internal static class Harness
{
    public static readonly string RepoRoot = FindRepoRoot();

    static string FindRepoRoot()
    {
        var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Game.csproj"))) dir = dir.Parent;
        return dir.FullName;
    }

    /// <summary>A fresh engine and an empty data folder (PlayerPrefs file), as a first start.</summary>
    public static string Fresh()
    {
        var data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        EngineLoop.Reset();   // before the data folder changes: what the destroyed objects save stays in the old one
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", RepoRoot);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        return data;
    }

    public static T Add<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    /// <summary>Runs the routine as a coroutine, frame by frame, until it ends; returns its last value.</summary>
    public static object Run(IEnumerator routine, int maxFrames = 30000)
    {
        var host = GameObject.Find("TestHost") ? GameObject.Find("TestHost").GetComponent<TestHost>() : Add<TestHost>();
        bool done = false;
        host.StartCoroutine(Track(routine, () => done = true));
        for (int i = 0; i < maxFrames && !done; i++)
        {
            EngineLoop.RunFrame();
            System.Threading.Thread.Sleep(1);   // requests run on worker threads in real time
        }
        Assert.True(done, "the coroutine did not end in " + maxFrames + " frames");
        return routine.Current;
    }

    static IEnumerator Track(IEnumerator routine, Action onEnd)
    {
        yield return routine;
        onEnd();
    }
}
