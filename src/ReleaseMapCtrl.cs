/*
 * Loads a map's dial top prefab from an asset bundle into m_Parent. It then plays the map release
 * animation with a sound effect, waits for the animation to finish and hides it again.
 */
using AssetBundles;
using VALVINOR.SoundManagement;

using System.Collections;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダイヤルを回すクラスです.
/// </summary>
public class ReleaseMapCtrl : MonoBehaviour
{
    [SerializeField]
    private Transform m_Parent;
    [SerializeField]
    private Animator m_Animator;
    [SerializeField]
    private Text m_MapName;

    /// <summary>
    /// ダイヤルに必要なアセットをロードします.
    /// </summary>
    /// <param name="iMapCd">マップCD.</param>
    public IEnumerator loadAssetsAsync(string iMapCd)
    {
        // トップ.
        string path = Path.Combine(ResourcePath.stage._dialTopsRoot,
                                   string.Format("{0:G}StairBG_top001", iMapCd));
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<GameObject>(path);
        yield return request;
        // The prefab's own local position, rotation and scale are overridden, so the instance sits
        // at m_Parent's origin with no rotation and unit scale.
        Transform instanceTr = Instantiate(request.GetAsset<GameObject>()).transform;
        instanceTr.SetParent(this.m_Parent, false);
        instanceTr.localPosition = Vector3.zero;
        instanceTr.localEulerAngles = Vector3.zero;
        instanceTr.localScale = Vector3.one;
    }

    /// <summary>
    /// マップ解放演出します.
    /// </summary>
    /// <param name="iMapName">マップ名.</param>
    public IEnumerator playReleaseMapAsync(string iMapName)
    {
        this.m_MapName.text = iMapName;

        // 有効にするとアニメーションが再生されます.
        this.m_Animator.gameObject.SetActive(true);

        // SE再生.
        SoundManager cs_sound = SoundManager.GetInstance();
        cs_sound.playSE(ResourcePath.audio._se._releaseMap);

        // 再生が始まるまでちょっと待つ.
        this.m_Animator.Play("ReleaseMap");
        // Play takes effect on the Animator's next update, so one frame is waited before the state
        // is polled.
        yield return 0;

        // Checking the next state as well keeps the loop waiting while a transition into
        // ReleaseMap is still under way.
        while (this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("ReleaseMap") ||
               this.m_Animator.GetNextAnimatorStateInfo(0).IsName("ReleaseMap"))
        {
            yield return 0;
        }

        // アニメーション終了/無効にします.
        this.m_Animator.gameObject.SetActive(false);
    }
}
