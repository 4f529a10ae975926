// Stand-in for Unity's coroutines and yield instructions (Coroutine, YieldInstruction,
// WaitForSeconds, WaitForSecondsRealtime, WaitUntil, WaitWhile, WaitForEndOfFrame, AsyncOperation,
// ResourceRequest) and the runner behind MonoBehaviour.StartCoroutine. As in Unity: a coroutine
// runs at once up to its first yield; then, once a frame after Update: null/int/other -> next frame;
// WaitForSeconds -> scaled time; WaitForEndOfFrame -> the end of the frame; a Coroutine -> until it
// ends; AsyncOperation/ResourceRequest -> until isDone; any other IEnumerator (a nested routine, WWW,
// WaitUntil/WaitWhile/WaitForSecondsRealtime, which are IEnumerators as in Unity) runs nested, at
// once and then each frame, until MoveNext() is false. A coroutine ends with its component or when
// its object goes inactive; an exception ends it (and the coroutines waiting on it) and is logged.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        internal YieldInstruction() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;           // what it yielded last
        internal float waitEnd;         // WaitForSeconds: Time.time to go on at
        internal int yieldFrame;        // EngineLoop.frame it yielded in
        internal bool done;
        internal List<Coroutine> waiters;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame() { }
    }

    public sealed class WaitForSecondsRealtime : IEnumerator
    {
        readonly float m_Seconds;
        float m_Until = -1f;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext()
        {
            if (m_Until < 0f) m_Until = Time.realtimeSinceStartup + m_Seconds;
            return Time.realtimeSinceStartup < m_Until;
        }
        void IEnumerator.Reset() { m_Until = -1f; }
    }

    public sealed class WaitUntil : IEnumerator
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return !m_Predicate(); }
        void IEnumerator.Reset() { }
    }

    public sealed class WaitWhile : IEnumerator
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return m_Predicate(); }
        void IEnumerator.Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        internal AsyncOperation(bool done) { m_Done = done; }
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : 0f; } }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        readonly Object m_Asset;
        internal ResourceRequest(Object asset) : base(true) { m_Asset = asset; }
        public Object asset { get { return m_Asset; } }
    }

    internal static class CoroutineRunner
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();
        static readonly Dictionary<MonoBehaviour, List<Coroutine>> s_ByOwner = new Dictionary<MonoBehaviour, List<Coroutine>>(new RefComparer());

        sealed class RefComparer : IEqualityComparer<MonoBehaviour>
        {
            public bool Equals(MonoBehaviour a, MonoBehaviour b) { return ReferenceEquals(a, b); }
            public int GetHashCode(MonoBehaviour o) { return o.instanceId; }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.IsAlive || !owner.gameObject.activeInHierarchy)
            {
                Application.CallLog("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", "", LogType.Error);
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            s_All.Add(c);
            List<Coroutine> list;
            if (!s_ByOwner.TryGetValue(owner, out list)) s_ByOwner[owner] = list = new List<Coroutine>();
            list.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine up to its next wait (or its end).
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { End(c, false, true); return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Lifecycle.LogException(e); End(c, true, false); return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                var child = y as Coroutine;
                if (child != null)
                {
                    if (child.done) continue;
                    c.wait = child;
                    (child.waiters ?? (child.waiters = new List<Coroutine>())).Add(c);
                    return;
                }
                if (y is IEnumerator && !(y is YieldInstruction)) { c.stack.Push((IEnumerator)y); continue; }
                c.wait = y;
                c.yieldFrame = EngineLoop.inFrame ? EngineLoop.frame : EngineLoop.frame - 1;
                var ws = y as WaitForSeconds;
                if (ws != null) c.waitEnd = Time.time + ws.seconds;
                return;
            }
        }

        // Ends a coroutine: finished (its waiters go on at once), or failed/stopped (its waiters end too).
        static void End(Coroutine c, bool failed, bool finished)
        {
            if (c.done) return;
            c.done = true;
            c.stack.Clear();
            List<Coroutine> list;
            if (s_ByOwner.TryGetValue(c.owner, out list)) { list.Remove(c); if (list.Count == 0) s_ByOwner.Remove(c.owner); }
            var ws = c.waiters;
            c.waiters = null;
            if (ws == null) return;
            foreach (var w in ws)
            {
                if (w.done || w.wait != c) continue;
                w.wait = null;
                if (finished) Step(w); else End(w, failed, false);
            }
        }

        // Once a frame after Update (endOfFrame false) and at the end of the frame (true).
        internal static void Tick(bool endOfFrame)
        {
            foreach (var c in s_All.ToArray())
            {
                if (c.done) continue;
                if (!c.owner.IsAlive || !c.owner.gameObject.activeInHierarchy) { End(c, false, false); continue; }
                var w = c.wait;
                if (w is Coroutine || endOfFrame != (w is WaitForEndOfFrame)) continue;
                if (!endOfFrame && c.yieldFrame >= EngineLoop.frame) continue;
                if (w is WaitForSeconds && Time.time < c.waitEnd) continue;
                var ao = w as AsyncOperation;
                if (ao != null && !ao.isDone) continue;
                c.wait = null;
                Step(c);
            }
            s_All.RemoveAll(c => c.done);
        }

        internal static void Stop(Coroutine c) { if (c != null) End(c, false, false); }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            List<Coroutine> list;
            if (routine == null || !s_ByOwner.TryGetValue(owner, out list)) return;
            foreach (var c in list.ToArray()) if (c.root == routine) End(c, false, false);
        }

        internal static void StopAll(Component owner)
        {
            var mb = owner as MonoBehaviour;
            List<Coroutine> list;
            if (mb == null || !s_ByOwner.TryGetValue(mb, out list)) return;
            foreach (var c in list.ToArray()) End(c, false, false);
        }

        internal static void Clear()
        {
            foreach (var c in s_All) c.done = true;
            s_All.Clear();
            s_ByOwner.Clear();
        }
    }
}
