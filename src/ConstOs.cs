/// <summary>
/// OS下定義
/// </summary>
public class ConstOs {
	/// <summary>
	/// OS ids are strings; the editor uses 9, apart from the device values 1 and 2.
	/// </summary>
	public const string IOS = "1";

	public const string ANDROID = "2";

	public const string EDITOR = "9";
}
