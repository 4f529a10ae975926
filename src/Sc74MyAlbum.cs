/*
 * Scene that adds nothing to SceneBase: each lifecycle override only calls the base
 * implementation.
 */
using UnityEngine;
using System.Collections;

public class Sc74MyAlbum : SceneBase
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override IEnumerator onInitialize()
    {
        return base.onInitialize();
    }

    protected override IEnumerator onTerminate()
    {
        return base.onTerminate();
    }
}
