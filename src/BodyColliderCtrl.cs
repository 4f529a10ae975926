/*
 * Empty subclass of UnitColliderBase that tags a collider as a unit's body, which EnemyCtrl checks
 * for on contact.
 */
using UnityEngine;

public class BodyColliderCtrl : UnitColliderBase {
}
