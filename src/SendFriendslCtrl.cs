/*
 * Fills a friend-action confirmation panel. initializeSetting shows the friend's avatar, name and
 * comment, and setDetails picks the dialog title and warning text for the requested action code.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SendFriendslCtrl : MonoBehaviour {

	[SerializeField]
	public Image _userAvatorImage;

	[SerializeField]
	public Text _userNameText;

	[SerializeField]
	public Text _userCommentText;

	[SerializeField]
	public Text _warningText;

	public void initializeSetting(DeepCopy.BaseCopy.Friends iList) {

		StartCoroutine (GetSpriteAssetBundle (iList.avatar_cd));
		_userNameText.text = iList.friend_user_name;
		_userCommentText.text = iList.comment;
	}

	/// <summary>
	/// Sets the details.
	/// </summary>
	/// <param name="iApiType">0：フレンド申請取り下げ 1：フレンド申請 2：フレンド承諾 3：フレンド拒否 4：フレンド解除</param>
	public void setDetails(int iApiType, out string iTitle) {
		
		// Codes 0 to 4 each set both the title and the warning. Any other code returns an empty
		// title and leaves the warning text unchanged.
		switch (iApiType) {

			case 0:
				iTitle = "申請取り下げ";
				_warningText.text = "本当に申請を取り下げますか？";
				break;

			case 1:
				iTitle = "フレンド申請";
				_warningText.text = "フレンド申請を行います。";
				break;
			
			case 2:
				iTitle = "フレンド承諾";
				_warningText.text = "フレンドを承認します。";
				break;

			case 3:
				iTitle = "フレンド拒否";
				_warningText.text = "本当にフレンドを拒否しますか？";
				break;

			case 4:
				iTitle = "フレンド解除";
				_warningText.text = "本当にフレンドを解除しますか？";
				break;

			default :
				iTitle = string.Empty;
				break;
		}
	}

	/// <summary>
	/// Get The Image
	/// </summary>
	/// <returns>The sprite asset bundle.</returns>
	/// <param name="iSpriteName">I sprite name.</param>
	private IEnumerator GetSpriteAssetBundle(string iSpriteName) {

		// The avatar appears only after the request completes, which is after initializeSetting
		// has returned. The sprite spans the whole texture with a centred pivot.
		var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Texture>(Path.Combine(ResourcePath.avatar._avatarImagesRoot, iSpriteName));
		yield return request;

		Texture2D iTexture = request.GetAsset<Texture2D> ();
		_userAvatorImage.sprite = Sprite.Create (iTexture, new Rect(0.0f, 0.0f, iTexture.width, iTexture.height), Vector2.one * 0.5f);
	}
}
