using BR.Inputs;

using System.IO;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 選択の国ボタンクリックを制御するクラスです.
/// </summary>
public class SelectMapButtonCtrl : MonoBehaviour
{
    [SerializeField]
    private Button m_Button;
    [SerializeField]
    private Text m_Text;
    [SerializeField]
    private Image m_Highlight;

    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="iMapName"> 表示する地名. </param>
    /// <param name="iMapCd"> 表示する国旗. </param>
    /// <param name="iAction"> ボタンクリックイベント. </param>
    /// <param name="iUseHighlight"> ハイライターを適用するかのフラグ. </param>
    public void initialize(string iMapName, string iMapCd, UnityAction iAction, bool iUseHighlight)
    {
        //国の名前.
        this.m_Text.text = iMapName;

        //OnClickイベント.
        this.m_Button.onClick.AddListener(iAction);

        //国の画像.
        this.m_Button.image.gameObject.AddComponent<LoadImageAsyncCtrl>()
            .startLoad(Path.Combine(ResourcePath.commonTexture._nationalFlagsRoot,
                                    string.Format("Flag_{0:G}", iMapCd)),
                                    true);

        //ハイライター.
        this.m_Highlight.enabled = iUseHighlight;
    }
}
