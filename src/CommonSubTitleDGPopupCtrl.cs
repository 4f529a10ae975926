/*
 * Write-only SubTitle property that copies the given string into the assigned subtitle Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonSubTitleDGPopupCtrl : MonoBehaviour {

    [SerializeField]
    private Text _txtSubTitle;

    public string SubTitle {
        set { _txtSubTitle.text = value; }
    }
}
