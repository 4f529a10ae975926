/*
 * Holds inspector-assigned UI references for one treasure chest slot; it has no behaviour, so
 * other code reads and updates these fields.
 */
using UnityEngine;
using UnityEngine.UI;

/*================================================================================================*/
public class TreasureChestContentCtrl : MonoBehaviour
{
    public Image  _imageTreasureIcon;
    public Image  _imageLockIcon;
    public Text   _textLockWaitTime;
    public Text   _textTimer;
    public Text   _textButton;
    public Button _buttonTreasure;
}
