/*
 * Holds a public content GameObject reference and defines no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;


public class PackDetailsCtrl : MonoBehaviour
{
    public GameObject _objectContent;
}
