/// <summary>
/// メッセージ内容定義
/// </summary>
public class ConstMessage {

	/// <summary>
	/// 共通タイトル
	/// </summary>
	/// 
	//不正行為などでアカウントロック
	public const string TITLE_INVALID_USER = "アカウント停止";

	//データ破損などサーバとの整合が取れない場合に表示
	public const string TITLE_ACCESS_ERR = "アクセスエラー";

	//その他想定外エラー
	public const string TITLE_APP_ERR = "アプリケーションエラー";

	//通信不良
	public const string TITLE_NETWORK_ERR = "通信エラー";

	//確認用
	public const string TITLE_CONFIRM = "確認";

	//バージョンアップ用
	public const string TITLE_APP_VERSIONUP = "バージョンアップのあ願い";

	//エラー用
	public const string TITLE_ERR = "エラー";

	/// <summary>
	/// 共通メッセージ
	/// </summary>
	/// 

	//不正行為を確認したため、アカウントを停止させます。
	public const string MSG_INVALID_USER = "不正行為を確認したため、アカウントを停止しました。";

	//ユーザが存在しません
	public const string MSG_NON_USER = "ユーザが存在しません。";

	//想定外のエラー
	public const string MSG_APP_ERR = "予期せぬエラーが発生しました。";

	//通信不良
	public const string MSG_NETWORK_ERR = "通信に失敗しました。\n電波状況を確認して下さい。";

	//アップデート情報
	public const string MSG_APP_UPDATE = "アプリケーションの更新情報があります。";

	//バージョンアップ
	public const string MSG_APP_VERSIONUP = "新しいバージョンがあります。\n最新バージョンにアップデートしてください。";

	//ユーザ作成失敗
	public const string MSG_FAIL_CREATE_USER = "ユーザ作成に失敗しました。";

	//データ更新失敗
	public const string MSG_FAIL_DATA_UPDATE = "データ更新に失敗しました。";

	//DB更新確認
	public const string MSG_CONFIRM_DATA_UPDATE = "データの更新があります。\nアップデートしてください。";



}
