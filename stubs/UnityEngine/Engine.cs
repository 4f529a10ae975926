// The stand-in's own frame entry (Unity's player loop), called by the start (Player/) and the tests:
//   UnityEngine.EngineLoop.FrameTime   seconds of one frame (default 1/30)
//   UnityEngine.EngineLoop.RunFrame()  one frame: Start for behaviours that have not started, Update,
//                                      coroutines, LateUpdate, Physics.StepTriggers (trigger messages,
//                                      animators), WaitForEndOfFrame coroutines, the destroys due, a
//                                      SceneManager.LoadScene asked for during the frame; then Time advances.
//   UnityEngine.EngineLoop.SettleRequests  when true, a frame first waits (up to 30 s of wall time)
//                                      for the WWW requests in flight, so a request takes no game time
//                                      (the tests run frames without the clock)
//   UnityEngine.EngineLoop.RunFrames(n)
//   UnityEngine.EngineLoop.Reset()     destroys every object and clears the engine's static state (tests).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameTime = 1f / 30f;
        public static bool SettleRequests;

        internal static int frame;
        internal static bool inFrame;
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

        public static void RunFrame()
        {
            if (SettleRequests)
                for (var clock = System.Diagnostics.Stopwatch.StartNew(); WWW.InFlight > 0 && clock.ElapsedMilliseconds < 30000; )
                    System.Threading.Thread.Sleep(1);
            Time.BeginFrame();
            inFrame = true;
            try
            {
                foreach (var go in GameObject.s_All.ToArray())
                    foreach (var c in go.components.ToArray())
                        if (c.awoken && !c.started && c.EnabledFlag && c.IsAlive && go.activeInHierarchy)
                        {
                            c.started = true;
                            Lifecycle.Call(c, "Start");
                        }
                Each("Update");
                CoroutineRunner.Tick(false);
                Each("LateUpdate");
                Physics.StepTriggers();
                CoroutineRunner.Tick(true);
                var due = pendingDestroys.FindAll(p => p.Value <= Time.time + 1e-4f);
                pendingDestroys.RemoveAll(p => p.Value <= Time.time + 1e-4f);
                foreach (var p in due) Object.DestroyNow(p.Key);
                SceneManager.LoadPending();
            }
            finally { inFrame = false; }
            frame++;
            Time.EndFrame();
        }

        static void Each(string message)
        {
            foreach (var go in GameObject.s_All.ToArray())
                foreach (var c in go.components.ToArray())
                    if (c.started && c.EnabledFlag && c.IsAlive && go.activeInHierarchy) Lifecycle.Call(c, message);
        }

        public static void Reset()
        {
            foreach (var go in GameObject.s_All.ToArray())
                if (!go.destroyed && go.transform.m_Parent == null)
                    try { go.DestroyTree(); } catch (Exception e) { Lifecycle.LogException(e); }
            GameObject.s_All.Clear();
            CoroutineRunner.Clear();
            pendingDestroys.Clear();
            Resources.Clear();
            SceneManager.Reset();
            frame = 0;
            Time.Reset();
        }
    }
}
