/// <summary>
/// 上限に対する状態
/// </summary>
public enum LimitState {

	/// <summary>
	/// Stored as numbers, so existing values must not be renumbered.
	/// </summary>
	Default = 0,

	Few = 1,

	Over = 2,
}
