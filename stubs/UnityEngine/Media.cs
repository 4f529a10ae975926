// Stand-in for Unity's animation, audio and particle components (Animator, Animation, AudioSource,
// UnityEngine.Audio's mixer, ParticleSystem ...). Nothing is drawn or heard: they keep what was set
// and played, and a played state or clip, or a sound that does not loop, counts as finished at
// once, so code that waits on one goes on. An Animator plays its default state (its controller's
// first clip) when it becomes active; the events of a played state's clip are sent late in the frame
// it was played in; from the next frame on the state has finished and the Animator is back in its
// default state. A controller described in a view ("animator", Resources.cs) is a small state machine
// instead: Play, and SetTrigger / SetBool(true) named in it, enter a state; a state's clip ends after
// its length in game time (at the earliest the frame after it was entered), its events are sent then
// and the Animator goes to the state's next one, if it has one, else stays.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string state;

        // True for the state's name or its full path on the base layer, as in Unity.
        public bool IsName(string name)
        {
            return state != null && (name == state || name == "Base Layer." + state);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField] AnimationClip[] m_Clips = new AnimationClip[0];
        // A described controller (view files): a state's next state, and what trigger or bool enters which.
        internal bool described;
        internal readonly Dictionary<string, string> next = new Dictionary<string, string>();
        internal readonly Dictionary<string, string> triggers = new Dictionary<string, string>();
        internal readonly Dictionary<string, string> bools = new Dictionary<string, string>();

        public AnimationClip[] animationClips { get { return m_Clips; } }

        // A controller with one state (and clip) of that name and length in seconds per entry, the first the default.
        internal static RuntimeAnimatorController Described(string name, IList<KeyValuePair<string, float>> states)
        {
            var c = new RuntimeAnimatorController { described = true };
            c.name = name;
            c.m_Clips = new AnimationClip[states.Count];
            for (int i = 0; i < states.Count; i++)
            {
                c.m_Clips[i] = new AnimationClip { m_Length = states[i].Value };
                c.m_Clips[i].name = states[i].Key;
            }
            return c;
        }

        internal AnimationClip Clip(string state)
        {
            foreach (var clip in m_Clips) if (clip != null && clip.name == state) return clip;
            return null;
        }

        // A controller whose only state plays a blank clip of that name.
        internal static RuntimeAnimatorController Blank(string state)
        {
            var clip = new AnimationClip();
            clip.name = state;
            var c = new RuntimeAnimatorController();
            c.name = state;
            c.m_Clips = new[] { clip };
            return c;
        }
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> s_All = new List<Animator>();

        [SerializeField] RuntimeAnimatorController m_Controller;
        // Runtime state, not copied by Instantiate.
        [NonSerialized] readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        [NonSerialized] readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        [NonSerialized] readonly HashSet<string> m_Triggers = new HashSet<string>();
        [NonSerialized] string m_State;            // the state played last; null for the default state
        [NonSerialized] int m_PlayedFrame = -1;    // the frame (EngineLoop.frame) it was played in
        [NonSerialized] bool m_EventsDue;          // its clip's events are still to be sent
        [NonSerialized] bool m_WasActive;
        [NonSerialized] float m_PlayedAt;          // Time.time it was played at

        public Animator() { s_All.Add(this); }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller ?? (m_Controller = RuntimeAnimatorController.Blank("Default")); }
            set { m_Controller = value; }
        }

        string DefaultState
        {
            get
            {
                var clips = runtimeAnimatorController.animationClips;
                return clips.Length > 0 && clips[0] != null ? clips[0].name : null;
            }
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_PlayedFrame = EngineLoop.frame;
            m_PlayedAt = Time.time;
            m_EventsDue = true;
        }

        bool Described { get { return m_Controller != null && m_Controller.described; } }

        public void Rebind()
        {
            m_Bools.Clear();
            m_Floats.Clear();
            m_Triggers.Clear();
            Play(null);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            bool finished = m_PlayedFrame < EngineLoop.frame && !Described;
            return new AnimatorStateInfo { state = finished || m_State == null ? DefaultState : m_State };
        }

        // No transition is ever in progress.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
            string state;
            if (value && Described && m_Controller.bools.TryGetValue(name, out state)) Play(state);
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        public void SetTrigger(string name)
        {
            string state;
            if (Described && m_Controller.triggers.TryGetValue(name, out state)) Play(state);
            else m_Triggers.Add(name);
        }

        // Once a frame, late in it (from Physics.StepTriggers): an Animator that became active enters
        // its default state, unless something was played on it this frame; then the events of the
        // clip of what was played are sent.
        internal static void Step()
        {
            s_All.RemoveAll(a => a == null);
            foreach (var a in s_All.ToArray())
            {
                bool active = a.isActiveAndEnabled;
                if (active && !a.m_WasActive && a.m_PlayedFrame != EngineLoop.frame) a.Play(null);
                a.m_WasActive = active;
                if (active && a.m_EventsDue && a.Described)
                {
                    string state = a.m_State ?? a.DefaultState;
                    var clip = a.m_Controller.Clip(state);
                    if (a.m_PlayedFrame == EngineLoop.frame || Time.time - a.m_PlayedAt < (clip == null ? 0f : clip.length) - 1e-4f) continue;
                    a.m_EventsDue = false;
                    a.SendClipEvents(state);
                    string next;
                    if (a.m_Controller.next.TryGetValue(state, out next) && a != null) a.Play(next);
                }
                else if (active && a.m_EventsDue)
                {
                    a.m_EventsDue = false;
                    a.SendClipEvents(a.m_State ?? a.DefaultState);
                }
            }
        }

        void SendClipEvents(string state)
        {
            if (state == null || m_Controller == null) return;
            foreach (var clip in m_Controller.animationClips)
                if (clip != null && clip.name == state)
                    foreach (var e in clip.events.ToArray()) AnimationEvent.Send(gameObject, e);
        }
    }

    public class Animation : Behaviour
    {
        // A played clip has finished at once.
        public bool Play() { return true; }
        public bool Play(string animation) { return true; }
        public bool IsPlaying(string name) { return false; }
    }

    public sealed class AnimationState { }

    public class AnimationClip : Object
    {
        [SerializeField] internal float m_Length;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public float length { get { return m_Length; } }

        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public float time { get; set; }

        // Calls the event's function on the object's enabled components, with the event's Object
        // or string parameter if the function takes one.
        internal static void Send(GameObject go, AnimationEvent e)
        {
            go.Broadcast(e.functionName, (object)e.objectReferenceParameter ?? e.stringParameter);
        }
    }

    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] float m_Volume = 1f;
        [NonSerialized] bool m_Playing;   // a looping sound plays until stopped; others have finished at once

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp(value, 0f, 1f); } }
        public bool spatialize { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get { return m_Playing && m_Loop && m_Clip != null && isActiveAndEnabled; } }

        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, AudioMixerGroup> m_Groups = new Dictionary<string, AudioMixerGroup>();
        readonly Dictionary<string, AudioMixerSnapshot> m_Snapshots = new Dictionary<string, AudioMixerSnapshot>();

        // One group named by the path.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            AudioMixerGroup g;
            if (!m_Groups.TryGetValue(subPath, out g)) m_Groups[subPath] = g = new AudioMixerGroup { name = subPath };
            return new[] { g };
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            AudioMixerSnapshot s;
            if (!m_Snapshots.TryGetValue(name, out s)) m_Snapshots[name] = s = new AudioMixerSnapshot { name = name };
            return s;
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }
}
