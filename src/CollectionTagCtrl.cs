/*
 * Sets a tag's icon, loaded by name from a fixed Resources folder, and its text.
 */
using UnityEngine;

using UnityEngine.UI;

public class CollectionTagCtrl : MonoBehaviour
{
    [SerializeField]
    Image m_IconImg;

    [SerializeField]
    Text m_IconTxt;


    /// <summary>
    /// set : Tag
    /// </summary>
    /// <param name="iImage">Image.</param>
    /// <param name="iMessage">Message.</param>
    public void setTag(string iImage, string iMessage)
    {
        // Resources.Load returns null when no sprite has that name, which leaves the image with no
        // sprite.
        m_IconImg.sprite = Resources.Load<Sprite>(string.Format("Textures/Collections/gude/{0}", iImage));
        m_IconTxt.text = iMessage;
    }
}
