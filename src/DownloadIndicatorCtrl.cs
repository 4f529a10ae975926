using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダウンロードの進捗を表示するコンポーネント
/// </summary>
public class DownloadIndicatorCtrl : MonoBehaviour {

    /// <summary>
    /// 件数
    /// </summary>
    [SerializeField]
    private Text m_Count;

    /// <summary>
    /// プログレス
    /// </summary>
    [SerializeField]
    private Image m_Progress;

    /// <summary>
    /// 進捗をセットする
    /// </summary>
    /// <param name="iProgress">プログレス（0～1）</param>
    public void setProgress(float iProgress) {
        // Used when only a ratio is known; the count label is hidden.
        m_Count.enabled = false; //非表示

        setFillAmount(iProgress);
    }

    /// <summary>
    /// プログレスをセットする
    /// </summary>
    /// <param name="iProgress">プログレス（0～1）</param>
    /// <param name="iIndex">番号</param>
    /// <param name="iLength">件数</param>
    public void setProgress(float iProgress, int iIndex, int iLength) {

        m_Count.enabled = true; // 表示

        // For example 3, 10 and 0.25 give "3 / 10 (25.0 %)"; the percentage comes from iProgress,
        // not from index and length.
        m_Count.text = string.Format("{0:0} / {1:0} ({2:0.0} %)", iIndex, iLength, iProgress * 100f);

        setFillAmount(iProgress);
    }

    /// <summary>
    /// プログレスの表示を編集する
    /// </summary>
    /// <param name="iProgress">プログレス</param>
    private void setFillAmount(float iProgress) {
        // Image.fillAmount clamps to 0..1, so values outside that range show as empty or full.
        m_Progress.fillAmount = iProgress;
    }
}
