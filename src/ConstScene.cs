/// <summary>
/// シーン名を記した定数
/// 定数の順番は、シーンの作成順。
/// </summary>
public class ConstScene {
	// 起動スプラッシュ
	public const string Sc01Splash = "Sc01Splash";

	// 注意
	public const string Sc02Attention = "Sc02Attention";

	// タイトル
	public const string Sc03Title = "Sc03Title";

	// 起動時ローディング
	public const string Sc04Loading = "Sc04Loading";

	// 携帯会社切替処理
	public const string Sc05MobileSwitch = "Sc05MobileSwitch";

	//ホーム
	public const string Sc06Home = "Sc06Home";

	// ミッション
	public const string Sc07Mission = "Sc07Mission";

	// ステージ選択
	public const string Sc10SelectStage = "Sc10SelectStage";

	// ステージ
	public const string Sc11Stage = "Sc11Stage";

	// ステージリザルト
	public const string Sc12StageResult = "Sc12StageResult";

	//マップ選択
	public const string Sc14SelectMap = "Sc14SelectMap";

	// コレクション（引き継ぎ）
	public const string Sc20Collections = "Sc20Collections";

	// コレクション確認
	public const string Sc21CollectionDetail = "Sc21CollectionDetail";

	// 料理人
	public const string Sc30Cocking = "Sc30Cocking";

	// 料理人リザルト
	public const string Sc31CockingResult = "Sc31CockingResult";

	// デコレーション
	public const string Sc40Decoration = "Sc40Decoration";

	// ペットSHOT
	public const string Sc41PicShot= "Sc41PicShot";

	//ショップ
	public const string Sc50Shop = "Sc50Shop";

	//ランキング(一旦そのまま)
	public const string Sc61Ranking = "Sc61Ranking";

	//他ユーザ情報
	public const string Sc62UserHome = "Sc62UserHome";

	// メニュー
	public const string Sc70Menu = "Sc70Menu";

	// ユーザ情報
	public const string Sc71UserInfo = "Sc71UserInfo";

	// 所持品
	public const string Sc72UserItems = "Sc72UserItems";

	// 所持品詳細
	public const string Sc73UserItemDetail = "Sc73UserItemDetail";

	// マイアルバム
	public const string Sc74MyAlbum = "Sc74MyAlbum";

	// 仲間
	public const string Sc75Friends = "Sc75Friends";

	// 招待
	public const string Sc76Invitation = "Sc76Invitation";

	// オプション設定
	public const string Sc77OptionSetting = "Sc77OptionSetting";

}
