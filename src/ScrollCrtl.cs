/*
 * Resets the scrollbar value to 1 each time this object is disabled.
 */
using UnityEngine;
using VALVINOR;
using UnityEngine.UI;

public class ScrollCrtl : MonoBehaviour {

    [SerializeField]
    private Scrollbar scrollbar_;

    private void OnDisable()
    {
        scrollbar_.value = 1;
    }
}
