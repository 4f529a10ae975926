using UnityEngine;
using UnityEngine.UI;

public class TagViewCtrl : MonoBehaviour
{

    /// <summary>
    /// 分類タイプ
    /// </summary>
    public enum EntryType
    {
        ID,
        Recipi,
        Catecory,
        Event
    }

    // 分類リスト
    [Space(10)] public EntryType _entryType;

    [Header("Tag")] public Text m_TagTxt;

    [Header("Avater")] public Transform m_Parent;


    /// <summary>
    /// set : Tag
    /// </summary>
    /// <param name="iText">Message.</param>
    public void setTag(string iText)
    {
        m_TagTxt.text = iText;
    }

    /// <summary>
    /// ボタン親の取得
    /// </summary>
    /// <returns></returns>
    public Transform setParent()
    {

        return m_Parent;

    }
}
