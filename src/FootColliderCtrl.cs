using UnityEngine;

public class FootColliderCtrl : UnitColliderBase {
}
