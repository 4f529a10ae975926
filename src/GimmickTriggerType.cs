/// <summary>
/// ギミックの起動タイプ
/// </summary>
public enum GimmickTriggerType {

	/// <summary>
	/// Stored as numbers, so existing values must not be renumbered.
	/// </summary>
	Switch = 0,

	Toggle = 1,

	Button = 2,
}
