/*
 * Holds a single public height value that other components can read or set.
 */
using UnityEngine;

public class AvatarVehicleCtrl : MonoBehaviour {

    public float _height;
}
