/// <summary>イベントステージおよび期間限定、チャレンジステージエリア解放時用ポップアップをコントロールするクラス</summary>
public class AreaUnlockPanelCtrl : UnityEngine.MonoBehaviour
{
	#region デザイナーからの取得変数
	//-----------------------------------------------------------------------
	[UnityEngine.SerializeField]
	private UnityEngine.UI.Text m_StarCount;

	/// <summary>ポイントで解放するボタン</summary>
	[UnityEngine.SerializeField]
	private UnityEngine.UI.Button m_BtnUnlockWithFP;

	/// <summary>ゴールドで解放するボタン</summary>
	[UnityEngine.SerializeField]
	private UnityEngine.UI.Button m_BtnUnlockWithGG;

	/// <summary>
	/// Shows the FP unlock cost, taken from AppDefine's _unlockAreaFP in initialize.
	/// </summary>
	[UnityEngine.SerializeField]
	private UnityEngine.UI.Text m_FPValue;

	/// <summary>
	/// Shows the gold unlock cost, taken from AppDefine's _unlockAreaGG in initialize.
	/// </summary>
	[UnityEngine.SerializeField]
	private UnityEngine.UI.Text m_GGValue;

	/// <summary>
	/// Icon beside the FP button. initialize tints it gray when that button is not interactable,
	/// and white otherwise.
	/// </summary>
	[UnityEngine.SerializeField]
	private UnityEngine.UI.Image m_FPImage;

	#region ローカライズしたいテキストのタグ
	/// <summary>
	/// The Header only groups the following field in the Inspector; it has no effect at runtime.
	/// </summary>
	[UnityEngine.Header("LocalizeTexts")]

	/// <summary>ローカライズしたいポップアップのタイトル</summary>
	[UnityEngine.SerializeField]
	private LocalizedString m_TitleText;
	#endregion
	//-----------------------------------------------------------------------
	#endregion

	#region メソッド
	//-----------------------------------------------------------------------
	#region ポップアップの作成
	/// <summary>ポップアップを作成する</summary>
	/// <returns>作成したポップアップのインスタンス</returns>
	/// <param name="iResPopup">親となるポップアップのリソース</param>
	/// <param name="iResAreaUnlockPanel">イベントステージおよび期間限定、チャレンジステージエリア解放時用ポップアップのリソース</param>
	/// <param name="iStarCount">現在集めているスターの数</param>
	/// <param name="iTotalStarCount">対象のエリアを解放する為に必要な数</param>
	/// <param name="iOnUnlockFP">ポイントで解放するボタンの押下時に実行するデリゲート</param>
	/// <param name="iOnUnlockGG">ゴールドで解放するボタンの押下時に実行するデリゲート</param>
	public static CommonDGPopupCtrl createInstance(
			UnityEngine.GameObject iResPopup,
			UnityEngine.GameObject iResAreaUnlockPanel,
			int iStarCount,
			int iTotalStarCount,
			UnityEngine.Events.UnityAction<CommonDGPopupCtrl> iOnUnlockFP,
			UnityEngine.Events.UnityAction<CommonDGPopupCtrl> iOnUnlockGG)
	{
		// 親となるポップアップのインスタンスを取得
		PopupCtrl popup = VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;

		// 親となるポップアップを作成する
		UnityEngine.Transform popupTransform = (UnityEngine.Object.Instantiate(iResPopup) as UnityEngine.GameObject).transform;
		// The parent prefab must carry a CommonDGPopupCtrl. That component, not the panel, is
		// returned and is handed to both unlock callbacks.
		CommonDGPopupCtrl parentDg = popupTransform.GetComponent<CommonDGPopupCtrl>();
		// Registers the new popup root under the shared PopupCtrl before the content panel is
		// attached.
		popup.setParent(popupTransform);

		// ポップアップ用プレハブをセット
		parentDg.setPrefab(iResAreaUnlockPanel);
		UnityEngine.Transform panelTransform = parentDg.getPrefab().transform;
		// The resource passed as iResAreaUnlockPanel must carry an AreaUnlockPanelCtrl, or
		// initialize is called on null.
		AreaUnlockPanelCtrl panelCtrl = panelTransform.GetComponent<AreaUnlockPanelCtrl>();
		// With worldPositionStays false, the panel keeps its local layout values when moved under
		// the message area.
		panelTransform.SetParent(parentDg.m_message, false);

		// ポップアップの初期設定を行う
		panelCtrl.initialize(parentDg, iStarCount, iTotalStarCount, iOnUnlockFP, iOnUnlockGG);
		return parentDg;
	}
	#endregion

	#region 初期化
	/// <summary>初期化処理</summary>
	/// <param name="iPopup">親となるポップアップ</param>
	/// <param name="iStarCount">現在集めているスターの数</param>
	/// <param name="iOnUnlockFP">ポイントで解放するボタンの押下時に実行するデリゲート</param>
	/// <param name="iOnUnlockGG">ゴールドで解放するボタンの押下時に実行するデリゲート</param>
	void initialize(
			CommonDGPopupCtrl iPopup,
			int iStarCount,
			int iTotalStarCount,
			UnityEngine.Events.UnityAction<CommonDGPopupCtrl> iOnUnlockFP,
			UnityEngine.Events.UnityAction<CommonDGPopupCtrl> iOnUnlockGG)
	{
		// The popup does not close on its own, so the unlock callbacks must close it themselves
		// when they are done.
		iPopup._disableOnButtonClicked = false; // ボタン押下時に自動でポップアップを閉じない
		iPopup.setCansel(true); // ポップアップ背景のボタンを有効にする
		iPopup._panelSize = new UnityEngine.Vector2(-120, 1000); // ポップアップのサイズ
		iPopup._messageSize = new UnityEngine.Vector2(-80, -280); // ポップアップ内のパネルサイズ

		iPopup.setTitle(this.m_TitleText.getValue()); // ポップアップのタイトルをセット
		iPopup.setMessage(string.Empty); // ポップアップのメッセージ（説明文）をセット
		// No standard button type is requested, so the panel's own FP and gold buttons and the
		// background cancel are the ways to act.
		iPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None); // ポップアップのボタンタイプをセット

		// ポップアップ背景を押下時、ポップアップを閉じる
		iPopup.setOnCanselEvent(iPopup.close);

		// 集めたスターの数をセット
		this.m_StarCount.text = string.Format("{0:0}/{1:0}", iStarCount, iTotalStarCount);

		// ポイントが所持数より低い場合、使用不可にする
		var user = new UserDataCtrl().getUser();
		// The FP button is enabled only when friend_stamp_num is at least _unlockAreaFP. For
		// example, 30 stamps against a cost of 50 disables it, and 50 enables it. The gold
		// button's state is not changed here.
		this.m_BtnUnlockWithFP.interactable = user.friend_stamp_num >= AppDefine.instance._nums._unlockAreaFP;
		// Both cost labels come from AppDefine, not from the caller, so they match the values the
		// interactable check uses.
		this.m_FPValue.text = AppDefine.instance._nums._unlockAreaFP.ToString();
		this.m_GGValue.text = AppDefine.instance._nums._unlockAreaGG.ToString();

		// ポイントで解放時に実行するリスナーを設定
		this.m_BtnUnlockWithFP.onClick.AddListener(() => {
			// The callback gets the parent popup, not this panel. iOnUnlockFP is called without a
			// null check, so callers must pass a delegate.
			iOnUnlockFP(iPopup);
		});

		// ゴールドで解放時に実行するリスナーを設定
		this.m_BtnUnlockWithGG.onClick.AddListener(() => {
			// As with FP, iOnUnlockGG is called unchecked with the parent popup.
			iOnUnlockGG(iPopup);
		});

		// This must run after the interactable assignment above, because it reads that flag to
		// choose white or gray.
		this.m_FPImage.color = this.m_BtnUnlockWithFP.interactable ? UnityEngine.Color.white : UnityEngine.Color.gray;
	}
	#endregion
	//-----------------------------------------------------------------------
	#endregion
}
