/// <summary>
/// リソースファイルへのパスをもたせるためのファイル
/// </summary>
public class ConstResource {
	/// <summary>
	/// Prefab
	/// </summary>
	public const string PFB_DOWNLOADCTRL = "Download/Downloader";

	public const string PFB_COMMONPOPUP = "Popups/CommonPopup";
}
