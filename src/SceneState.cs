/// <summary>
/// シーン状態.
/// </summary>
public enum SceneState {

	/// <summary>通常.</summary>
	USUALLY = 0,

	/// <summary>初期化中.</summary>
	INITILIZE,

	/// <summary>終了中.</summary>
	TERMINATE,
}
