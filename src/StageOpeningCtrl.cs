/*
 * Plays the stage opening as a coroutine on an orthographic camera. The camera starts zoomed in at
 * size 1.5 and height 0.5, holds, eases back out to its original size, and pauses again. Each
 * phase counts up by the scene's _fixTime per yielded frame, over 60, 30 and 15 units.
 */
using System.Collections;
using VALVINOR;
using BR.Easing;
using UnityEngine;

public class StageOpeningCtrl
{
    public IEnumerator playOpeningAsync ( PlayerCameraCtrl iStageCamera )
    {
        iStageCamera.updateTransform();
        var stageCamera = iStageCamera._camera;

        float fromSize = stageCamera.orthographicSize;
        float zoomSize = 1.5f;
        stageCamera.orthographicSize = zoomSize;

        var pos = stageCamera.transform.localPosition;
        pos.y = 0.5f;
        stageCamera.transform.localPosition = pos;

        // stage 表示から一拍待つ
        for ( var i = 0.0f; i < 60.0f; i += SceneCtrl.GetInstance()._fixTime )
        {
            yield return i;
        }

        for ( var i = 0.0f; i < 30.0f; i += SceneCtrl.GetInstance()._fixTime )
        {
            // The eased value is divided by 30 and scales the gap between zoomSize and fromSize.
            stageCamera.orthographicSize = zoomSize + ( fromSize - zoomSize ) / 30.0f * Easing.InBack ( i, 30.0f, 30.0f, 0, 1 );
            yield return i;
        }
        // The size is set exactly after the loop, because the last step can stop short of the full
        // range.
        stageCamera.orthographicSize = fromSize;

        // 少し待つ
        for ( var i = 0.0f; i < 15.0f; i += SceneCtrl.GetInstance()._fixTime )
        {
            yield return i;
        }
    }
}
