/// <summary>
/// 定数用クラス（DB系）
/// </summary>
public class ConstDb {
	//テーブル種別
	public struct TableType
	{
		/// <summary>
		/// Three-letter codes naming a table kind: sync, master or transaction.
		/// </summary>
		public const string SYNC_TABLE			= "SYT";

		public const string MASTER_TABLE		= "MST";

		public const string TRANSACTION_TABLE	= "TRN";
	}

	//除外テーブル一覧
	public const string IS_DELEATED			= "is_deleted";
	public const string IS_SEND				= "is_send";

	//DB同期日時テーブル
	public const string SYNC_TABLE_NAME		= "s_sync_table";

	/// <summary>
	/// A plain table name string, like SYNC_TABLE_NAME.
	/// </summary>
	public const string MRESOURCE_TABLE_NAME = "m_resources";

}
