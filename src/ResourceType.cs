/// <summary>
/// リソースタイプ
/// </summary>
public enum ResourceType {

	/// <summary>
	/// システムサウンド　上下左右、封筒ピック、ディール、ステージ選択などのSE
	/// </summary>
	SystemSound = 1,

	/// <summary>
	/// ボイス START,GO,のボイス
	/// </summary>
	Voice,

	/// <summary>
	/// サウンド
	/// </summary>
	Bgm,

	/// <summary>
	/// AssetBundle Downloadableリソース
	/// </summary>
	Ab,

	/// <summary>
	/// AssetBundle 順番制御なしで一つづつ
	/// </summary>
	AbDirect,

	/// <summary>
	/// AssetBundle アニメーションファイル
	/// </summary>
	AbAn,

	/// <summary>
	/// AssetBundle Ioファイル　非同期読み込み用Asset
	/// </summary>
	AbIo
}
