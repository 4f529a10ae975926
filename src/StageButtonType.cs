/// <summary>
/// ステージボタンの種類
/// </summary>
public enum StageButtonType {

	/// <summary>1つ前のステージへのボタン</summary>
	Backwards = 0,

	/// <summary>現在挑戦中のステージのボタン</summary>
	Current,

	/// <summary>次のステージへのボタン</summary>
	Forwards
}
