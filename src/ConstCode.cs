/// <summary>
/// 定数用クラス（コード系）
/// </summary>
public class ConstCode {
	//応答コード
	public struct ReturnCodeType
	{
		/// <summary>
		/// Response codes are strings, so callers compare text such as "0", not numbers.
		/// </summary>
		public const string NORMAL			    = "0";

		public const string ERR_CODE_NON_USER	    = "600";

		public const string ERR_CODE_INVALID_USER   = "610";

		public const string ERR_CODE_DB_DATA	    = "700";

		public const string ERR_CODE_PARAMS 	    = "800";

		public const string ERR_CODE_EXCEPTION      = "900";

		/// <summary>
		/// The 995 to 999 codes carry the CHK prefix, apart from the ERR codes above.
		/// </summary>
		public const string CHK_CODE_STGURL         = "995";

		public const string CHK_CODE_DB_VERSION     = "996";

		public const string CHK_CODE_SYSTEMDAY      = "997";

		public const string CHK_CODE_MAINTENANCE    = "998";

		public const string CHK_CODE_VERSION        = "999";

		// 通信不良はサーバからの応答がなかった事でテスト的に追加したモノです。サーバ応答で言えばタイムアウト。
		public const string ERR_NOT_RESPONSE			= "2000";

	}

	/// <summary>
	/// Client-side web failure codes sit in the 1000 range, apart from server codes; in each block
	/// the code ending in 1 is the download case.
	/// </summary>
	public struct WebClientException
	{
		public const string ERR_WEB_EXCEPTION			= "1000";

		public const string ERR_WEB_EXCEPTION_DL		= "1001";

		public const string ERR_WEB_EXCEPTION_TIMEOUT	= "1002";

		public const string ERR_WEB_EXCEPTION_CONNECT	= "1003";

		public const string ERR_EXCEPTION				= "1100";

		public const string ERR_EXCEPTION_DL			= "1101";

	}


	/// <summary>
	/// Kept in the 3000 range so it does not overlap the server or web codes.
	/// </summary>
	public struct AppErr
	{
		public const string ERR_APP_MIGRATION	= "3000";
	}
}
