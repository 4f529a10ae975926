/*
 * Builds the avatar-change popup. createInstance creates a CommonDGPopupCtrl, attaches this panel
 * under its message area and calls initialize. initialize sets the title and the OK and Cancel
 * texts, and passes the popup's accept, reject and closed events on to the caller's delegates. The
 * avatar list is built only when the popup raises its opened event: one button is created per
 * owned avatar, and the current avatar's details are shown. Tapping a button runs refleshButtons,
 * which moves the highlight, shows that avatar's image, name and skill text, and records its code
 * in _selectedAvatarCd for the accept handler to read.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VALVINOR;
using System.Collections.Generic;
using System.IO;

/// <summary>アバター選択パネル</summary>
public class SelectAvatarPanelCtrl : MonoBehaviour
{
	#region デザイナーからの取得変数
	//-----------------------------------------------------------------------
	/// <summary>アバター選択位置を一番上に設定する為に必要なスクロール</summary>
	[SerializeField]
	private ScrollRect m_Scroll;

	/// <summary>アバター情報を子に追加する親</summary>
	[SerializeField]
	private Transform m_ContentsParent;
	
	/// <summary>アバター選択パネル
	/// 装備中のアバター画像を表示する為に使用する</summary>
	[SerializeField]
	private Image m_EquipedImage;

	/// <summary>アバター選択パネル
	/// 装備中のアバター名称を表示する為に使用する</summary>
	[SerializeField]
	private Text m_EquipedName;

	/// <summary>アバター選択パネル
	/// 装備中のアバターの説明を表示する為に使用する</summary>
	[SerializeField]
	private Text m_EquipedDescription;

	#region 多言語化したいテキストのタグ
	/// <summary>アバター選択パネル
	/// ポップアップのタイトルを表示する為に使用する</summary>
	[Header("Localize")]
	[SerializeField]
	private LocalizedString m_StrBtnChangeAvatar;

	/// <summary>アバター選択パネル
	/// ボタン「OK」を表示する為に使用する</summary>
	[SerializeField]
	private LocalizedString m_StrBtnAccept;

	/// <summary>アバター選択パネル
	/// ボタン「Cancel」を表示する為に使用する</summary>
	[SerializeField]
	private LocalizedString m_StrBtnCancel;
	#endregion

	#region 多言語化したいテキストのタグ (Skill)
	/// <summary>アバター選択パネル
	/// スキル外部ファイル0 (Skill)
	/// </summary>
	[Header("Localize (Skill)")]
	[SerializeField]
	private LocalizedString m_StrSkillType0;

	/// <summary>アバター選択パネル
	/// スキル外部ファイル1((Skill)
	/// </summary>
	[SerializeField]
	private LocalizedString m_StrSkillType1;

	/// <summary>アバター選択パネル
	/// スキル外部ファイル2(Skill)
	/// </summary>
	[SerializeField]
	private LocalizedString m_StrSkillType2;

	/// <summary>アバター選択パネル
	/// スキル外部ファイル3(Skill)
	/// </summary>
	[SerializeField]
	private LocalizedString m_StrSkillType3;
	#endregion

	//-----------------------------------------------------------------------
	#endregion

	#region 変数
	/// <summary>アバター選択パネル
	/// アバターボタンリソース</summary>
	private GameObject m_ResAvatarButton;

	/// <summary>アバター選択パネル
	/// 現在選択しているアバターのコードを保存している變數</summary>
	private string m_SelectedAvatarCd;

	/// <summary>アバター選択パネル
	/// アバター選択画面ボタン管理変数</summary>
	private List<SelectAvatarButtonCtrl> m_AvatarButtons;
	//-----------------------------------------------------------------------
	#endregion

	#region プロパティ
	//-----------------------------------------------------------------------
	/// <summary>アバター選択パネル
	/// 現在選択しているアバターのコード</summary>
	public string _selectedAvatarCd
	{
		get
		{
			// This stays null until an avatar button is tapped. Opening the panel shows the
			// equipped avatar but does not set this value, so accepting without a tap reads null
			// here.
			return this.m_SelectedAvatarCd;
		}
	}
	//-----------------------------------------------------------------------
	#endregion

	#region メソッド
	//-----------------------------------------------------------------------
	#region パネルを開く
	/// <summary>パネルを開く処理</summary>
	/// <returns>アバター選択ポップアップ</returns>
	/// <param name="iResPopup">親ポップアップのプレハブ</param>
	/// <param name="iResSelectAvatarPanel">アバター選択パネルのプレハブ</param>
	/// <param name="iResAvatarButton">アバター選択ボタンのプレハブ</param>
	/// <param name="iOnAcceptEvent">OKボタンを押した場合の動作</param>
	/// <param name="iOnRejectEvent">キャンセルボタンを押した場合の動作</param>
	/// <param name="iOnClosedEvent">×印を押した場合の動作</param>
	public static CommonDGPopupCtrl createInstance(
			GameObject iResPopup,
			GameObject iResSelectAvatarPanel,
			GameObject iResAvatarButton,
			UnityAction<CommonDGPopupCtrl> iOnAcceptEvent,
			UnityAction<CommonDGPopupCtrl> iOnRejectEvent,
			UnityAction<CommonDGPopupCtrl> iOnClosedEvent)
	{
		// popupオブジェクトを取得
		PopupCtrl popup = SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;

		// 親ポップアップを生成し、親ポップアップ(CommonDGPopupCtrl.cs)にアバター選択パネルプレハブ（ポップアップ本体)をセットする
		Transform popupTransform = (GameObject.Instantiate(iResPopup) as GameObject).transform;
		CommonDGPopupCtrl parentDg = popupTransform.GetComponent<CommonDGPopupCtrl>();
		popup.setParent(popupTransform);

		// アバター選択パネルプレハブ（ポップアップ本体)をセットする
		parentDg.setPrefab(iResSelectAvatarPanel);
		Transform panelTransform = parentDg.getPrefab().transform;
		// The panel is parented with worldPositionStays false before initialize runs, so it keeps
		// its prefab layout inside the popup's message area.
		panelTransform.SetParent(parentDg.m_message, false);
		// The resource passed as iResSelectAvatarPanel must carry a SelectAvatarPanelCtrl, or
		// initialize is called on null.
		SelectAvatarPanelCtrl panelCtrl = panelTransform.GetComponent<SelectAvatarPanelCtrl>();

		panelCtrl.initialize(parentDg, iResAvatarButton, iOnAcceptEvent, iOnRejectEvent, iOnClosedEvent);
		return parentDg;
	}

	/// <summary>アバター選択パネル
	/// 初期化処理</summary>
	/// <param name="iPopup">親ポップアップオブジェクト</param>
	/// <param name="iResAvatarButton">アバター選択ボタンリソース</param>
	/// <param name="iOnAcceptEvent">決定ボタンを押した際に起動する関數</param>
	/// <param name="iOnRejectEvent">キャンセルボタンを押した際に起動する関數</param>
	/// <param name="iOnClosedEvent">×印を押した際に起動する関數</param>
	void initialize(
			CommonDGPopupCtrl iPopup,
			GameObject iResAvatarButton,
			UnityAction<CommonDGPopupCtrl> iOnAcceptEvent,
			UnityAction<CommonDGPopupCtrl> iOnRejectEvent,
			UnityAction<CommonDGPopupCtrl> iOnClosedEvent)
	{
		// Only the panel size is set here; the message size and the background cancel are left
		// unchanged, unlike the area unlock panel.
		iPopup._panelSize = new Vector2(-120, 1200);
		iPopup.setTitle(m_StrBtnChangeAvatar.getValue());
		iPopup.setMessage(string.Empty); // メッセージ（説明文）のセット
		// The Double button type supplies the accept and reject buttons whose texts and events are
		// set on the following lines.
		iPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double); // ポップアップのボタンタイプをセット
		iPopup.setAcceptButtonText(m_StrBtnAccept.getValue(), false);
		iPopup.setRejectButtonText(m_StrBtnCancel.getValue(), false);

		// 決定ボタンを押した際に起動する動作のセット
		iPopup.setOnAcceptEvent(() => {
			// The caller's delegates are invoked without null checks, so all three must be
			// supplied to createInstance.
			iOnAcceptEvent(iPopup);
		});

		// キャンセルボタンを押した際に起動する動作のセット
		iPopup.setOnRejectEvent(() => {
			iOnRejectEvent(iPopup);
		});

		// ポップアップを閉じた際に起動する動作のセット
		iPopup.setOnClosedEvent(() => {
			iOnClosedEvent(iPopup);
		});

		// アバターボタンリソースを保存
		this.m_ResAvatarButton = iResAvatarButton;
		// アバター名テキストを空にする
		this.m_EquipedName.text = string.Empty;
		// 能力テキストを空にする
		this.m_EquipedDescription.text = string.Empty;

		// Button creation is deferred to the opened event, so the list is filled when the popup
		// opens, not in createInstance. The scroll reset runs after it, so it applies to the
		// filled content.
		iPopup.setOnOpenedEvent(() => {
			this.createAvatarButtons();
			// アバター選択位置を一番上に設定する
			this.m_Scroll.velocity = Vector2.zero;
			// Zeroing velocity first and then setting normalizedPosition to (0,1) leaves the list
			// at its top with no leftover scrolling motion.
			this.m_Scroll.normalizedPosition = Vector2.up;
		});
	}

	/// <summary>アバター選択ボタンの作成と初期化</summary>
	void createAvatarButtons()
	{
		// A new list replaces any earlier one each time this runs. Buttons already under
		// m_ContentsParent are not removed here.
		this.m_AvatarButtons = new List<SelectAvatarButtonCtrl>();
		var avatars = new UserAvatarDataCtrl().getMyAvatar();
		// 現在のユーザー情報を取得
		var user = new UserDataCtrl().getUser();
		foreach (var avatar in avatars)
		{
			// アバターボタンの生成
			var button = (GameObject.Instantiate(this.m_ResAvatarButton) as GameObject).GetComponent<SelectAvatarButtonCtrl>();

			// 情報のセット
			button.setData(avatar, (avatar.avatar_cd.Equals(user.avatar_cd)));

			// アバター未選択
			button.setIsSelected(false);

			// アバター登録・変更パネル
			// アバター選択ボタンの画像を設定
			LoadImageAsyncCtrl load = button._image.gameObject.AddComponent<LoadImageAsyncCtrl>();
			// The image path is the avatar code joined to the avatar image root and loaded from an
			// asset bundle. For example, code "A01" gives Combine(root, "A01").
			load.startLoad(System.IO.Path.Combine(ResourcePath.avatar._avatarImagesRoot, avatar.avatar_cd), iIsAssetBundle: true);

			// ボタン押下時指定アバターの説明を表示する処理を追加
			button.setOnTappedEvent((arg) => {
				// The handler reads the code from the tapped button's own entity, so the same
				// lambda serves every button.
				this.refleshButtons(arg._entity.avatar_cd);
			});

			this.m_AvatarButtons.Add(button);
			button.transform.SetParent(this.m_ContentsParent, false);

			// 現在選択中のアバターなら右と上に情報表示
			if (avatar.avatar_cd.Equals(user.avatar_cd))
			{
				// The equipped avatar gets the detail display at build time, but its button still
				// starts without the selection highlight.
				this.showSelectedAvatar(avatar);
			}
		}
	}

	/// <summary>アバター選択ボタンの更新処理</summary>
	/// <param name="iAvatarCd">現在選択中のアバター</param>
	void refleshButtons(string iAvatarCd)
	{
		foreach (var avatarButton in this.m_AvatarButtons)
		{
			// Each matching button is highlighted and every other one is cleared. If avatar codes
			// are unique, exactly one highlight remains.
			avatarButton.setIsSelected(avatarButton._entity.avatar_cd.Equals(iAvatarCd));
			if(avatarButton._entity.avatar_cd.Equals(iAvatarCd))
			{
				this.showSelectedAvatar(avatarButton._entity);
			}
		}
		// The code is stored after the loop, even when no button matched it.
		this.m_SelectedAvatarCd = iAvatarCd;
	}

	/// <summary>アバター選択表示の更新処理</summary>
	/// <param name="iAvatar">表示設定を行うアバターのインスタンス</param>
	void showSelectedAvatar(TUserAvatarListVEntity iAvatar)
	{
		// アバター画像処理
		LoadImageAsyncCtrl oldLoad = this.m_EquipedImage.GetComponent<LoadImageAsyncCtrl>();

		// A loader left over from an earlier selection is aborted and destroyed before the new one
		// is added, so two loaders never sit on the same image. The color is reset to white only
		// on this replacement path.
		if (oldLoad != null)
		{
			oldLoad.Abort();
			Object.Destroy(oldLoad);
			m_EquipedImage.color = Color.white;
		}

		LoadImageAsyncCtrl load = this.m_EquipedImage.gameObject.AddComponent<LoadImageAsyncCtrl>();
		load.startLoad(System.IO.Path.Combine(ResourcePath.avatar._avatarImagesRoot, iAvatar.avatar_cd), iIsAssetBundle: true);
		
		// アバター名テキスト
		this.m_EquipedName.text = iAvatar.avatar_name;

		// アバター能力テキスト取得
		string skillStr = string.Empty;
		// skill_type "1" to "3" each pick their own localized text. Any other value, including "0"
		// or null, falls to m_StrSkillType0.
		switch (iAvatar.skill_type)
		{
			case "1":
				skillStr = this.m_StrSkillType1.getValue();
				break;
			case "2":
				skillStr = this.m_StrSkillType2.getValue();
				break;
			case "3":
				skillStr = this.m_StrSkillType3.getValue();
				break;
			default:
				skillStr = this.m_StrSkillType0.getValue();
				break;
		}

		this.m_EquipedDescription.text = skillStr;
	}
	#endregion
	//-----------------------------------------------------------------------
	#endregion
}
