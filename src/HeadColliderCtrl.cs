/*
 * Empty subclass of UnitColliderBase that tags a collider as a unit's head.
 */
using UnityEngine;

public class HeadColliderCtrl : UnitColliderBase {
}
