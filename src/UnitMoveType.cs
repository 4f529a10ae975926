using UnityEngine;

/// <summary>
/// ユニット動作タイプ
/// </summary>
public enum UnitMoveType {

	/// <summary>右移動のみ、左移動のみ</summary>
	Default,

	/// <summary>ステージ内部を往復する</summary>
	Horizontal,

	/// <summary>プレイヤーにつきまとう敵</summary>
	Follow
}
