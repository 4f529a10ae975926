/*
 * Highlights the tab at the given index: every button image turns gray with a white label, then
 * the chosen one is set back to white with a black label.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Events;

public class TabButtonCtrl : MonoBehaviour
{

    // ボタンリスト
    [SerializeField]
    Button[] m_button;

    // 文字リスト
    [SerializeField]
    Text[] m_label;

    /// <summary>
    /// set : button
    /// </summary>
    /// <param name="iButton">Button</param>
    void setButton(Button iButton)
    {
        for (int i = 0; i < m_button.Length; i++)
        {
            // m_label must match m_button in length and order, since the index i pairs them.
            Image image = m_button[i].GetComponent<Image>();
            image.color = Color.gray;
            m_label[i].color = Color.white;

            // 選択中のみ色を変更
            if (iButton == m_button[i])
            {
                image.color = Color.white;
                m_label[i].color = Color.black;
            }
        }
    }

    // 「TAB切り替えボタンタップ時」(Button)
    public void TabChange(int number)
    {
        setButton(m_button[number]);
    }
}
