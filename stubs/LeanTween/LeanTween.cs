// Stand-in for LeanTween (the tweening library): moveLocalY and value(Color) tween linearly over
// the engine stand-in's frames. Like the library, LeanTween is a MonoBehaviour on one hidden
// runner object ("~LeanTween", kept across scenes) whose Update advances every active tween by
// Time.deltaTime, calls its onUpdate with the new value and, at the end, onComplete. A tween whose
// object has been destroyed is dropped. Only the members LeanTweenCtrl and PrologueCtrl use.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    private static LeanTween s_Runner;
    private readonly List<LTDescr> m_Tweens = new List<LTDescr>();

    // Moves the object's local y to `to` over `time` seconds, from where it is when the tween starts.
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        var d = new LTDescr(gameObject, time);
        float from = 0f;
        d.start = () => from = gameObject.transform.localPosition.y;
        d.apply = ratio =>
        {
            Vector3 p = gameObject.transform.localPosition;
            p.y = from + (to - from) * ratio;
            gameObject.transform.localPosition = p;
        };
        return Add(d);
    }

    // Interpolates a colour from `from` to `to` over `time` seconds; the value reaches setOnUpdate.
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        var d = new LTDescr(gameObject, time);
        d.apply = ratio =>
        {
            if (d.onUpdateColor != null) d.onUpdateColor(from + (to - from) * ratio);
        };
        return Add(d);
    }

    private static LTDescr Add(LTDescr d)
    {
        if (s_Runner == null)
        {
            var go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            s_Runner = go.AddComponent<LeanTween>();
        }
        s_Runner.m_Tweens.Add(d);
        return d;
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        // Tweens started from a callback (chained moves) wait for the next frame.
        foreach (var d in m_Tweens.ToArray())
        {
            if (d.target == null) { m_Tweens.Remove(d); continue; }
            if (!d.started)
            {
                d.started = true;
                if (d.start != null) d.start();
            }
            d.passed += dt;
            float ratio = d.time <= 0f ? 1f : Mathf.Clamp(d.passed / d.time, 0f, 1f);
            d.apply(ratio);
            if (ratio >= 1f)
            {
                m_Tweens.Remove(d);
                if (d.onComplete != null) d.onComplete();
            }
        }
    }
}

// One running tween, as LeanTween's calls return it; the setters chain.
public class LTDescr
{
    internal readonly GameObject target;
    internal readonly float time;
    internal float passed;
    internal bool started;
    internal Action start;
    internal Action<float> apply;
    internal Action onComplete;
    internal Action<Color> onUpdateColor;

    internal LTDescr(GameObject target, float time)
    {
        this.target = target;
        this.time = time;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<Color> onUpdate)
    {
        onUpdateColor = onUpdate;
        return this;
    }
}
