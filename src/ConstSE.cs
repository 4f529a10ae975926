// SEの定数

public class ConstSE {

	// ボタン：OK
	public const string BUTTON_OK = "OK";

	// ボタン：キャンセル
	public const string BUTTON_NG = "NG";

	//カメラシャッター音
	public const string SHUTTER = "Shutter";
}
