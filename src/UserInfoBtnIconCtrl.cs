/*
 * Holds the button, icon image and check-mark object of one avatar entry.
 */
using UnityEngine;
using UnityEngine.UI;


public class UserInfoBtnIconCtrl : MonoBehaviour {

    public Button _btnAvatar;
    public Image _imageAvator;
    public GameObject _checkObject;
}
