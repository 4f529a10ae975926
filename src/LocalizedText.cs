/*
 * On Awake, and whenever refresh is called, copies the serialized LocalizedString's value into the
 * attached Text, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.UI;

/// <see cref='LocalizedString'/>
[ExecuteInEditMode, RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
    [SerializeField]
    public LocalizedString m_Value;

    public void refresh() {
        if( m_Value != null )
            GetComponent<Text>().text = m_Value.getValue();
    }

    private void Awake() {
        refresh();
    }
}
