/// <summary>
/// ブーストタイプ
/// </summary>
public enum BoostType {

	/// <summary>ブースト 高ジャンプ</summary>
	HighJump = 1,

	/// <summary>ブースト バリア</summary>
	Barrier = 2,

	/// <summary>ブースト 磁石アイテム</summary>
	MagnetItems = 3,

	/// <summary>ブースト リバースムーブ</summary>
	ReverseMove = 4,

	/// <summary>ブースト スコア倍率UP</summary>
	UpScoreRate = 5,

	/// <summary>ブースト スピードアップ</summary>
	SpeedUp = 6,

	/// <summary>ブースト 停止</summary>
	StopTime = 7,

	/// <summary>ブースト スコア追加</summary>
	AddTime = 8,

	/// <summary>ブースト ライフ回復</summary>
	RecoverLife = 9,
}
