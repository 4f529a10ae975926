using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// ユニット動作方向
/// </summary>
public enum UnitMoveDirection {
	
	/// <summary>右へ移動する</summary>
	Right = 0,

	/// <summary>左へ移動する</summary>
	Left = 1
}
