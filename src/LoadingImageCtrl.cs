/*
 * Spins the assigned RectTransform 30 degrees clockwise about its forward axis every frame, so the
 * speed depends on frame rate.
 */
using UnityEngine;

public class LoadingImageCtrl : MonoBehaviour
{
    public RectTransform _rotateImage;

    //--------------------------------------------------
    // ローディング画像表示 
    //-------------------------------------------------- 

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        _rotateImage.Rotate(Vector3.forward, -30f);
    }
}
