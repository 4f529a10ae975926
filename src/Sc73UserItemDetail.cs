/*
 * Scene that keeps SceneBase's lifecycle unchanged. Its single button handler switches to the
 * Sc30Cocking scene by looking up that scene's build index by name.
 */
using UnityEngine;
using System.Collections;

public class Sc73UserItemDetail : SceneBase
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

    public void onClickBtnToCocking()
    {
        VALVINOR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc30Cocking")._index);
    }
}
