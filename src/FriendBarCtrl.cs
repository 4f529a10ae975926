/*
 * Fills one friend row from a Friends record: it starts an avatar texture load, and for the
 * player's own row it also swaps the background for a pink frame, then writes ID, name, star count
 * and latest stage. On tab 0 it greys out the send button once the record marks it as sent. Both
 * image loads run as coroutines, so the sprites appear only after createContentDetails has
 * returned.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FriendBarCtrl : MonoBehaviour {

	[SerializeField]
	public Image _mageBackGround;

	[SerializeField]
	public Image _avatarFriend;

	[SerializeField]
	public Text _friendName;

	[SerializeField]
	public Text _friendId;

	[SerializeField]
	public Text _starCount;

	[SerializeField]
	public Text _friendLatestStage;

	[SerializeField]
	public Text _textDifferentiate;

	/// <summary>
	/// The button object list.
	/// </summary>
	public List<GameObject> _buttonObjectList;

	[Header ("List")]
	[SerializeField]
	public Button _buttonCancellation;

	[SerializeField]
	public Button _buttonDifferentiate;

	[Header ("Applying")]
	[SerializeField]
	public Button _buttonWithdrawal;

	[Header ("Unapproved")]
	[SerializeField]
	public Button _buttonRejection;

	[SerializeField]
	public Button _buttonApproval;

	[Header ("Search")]
	[SerializeField]
	public Button _buttonApplication;

	/// <summary>
	/// iInstanceObject is not read here. iList.inquiry_id must be non-null, since ToString is
	/// called on it.
	/// </summary>
	public void createContentDetails(GameObject iInstanceObject, DeepCopy.BaseCopy.Friends iList, int iTabType, bool iMySelf) {

		StartCoroutine (GetSpriteAssetBundle (iList.avatar_cd));

		if (iMySelf) {
			StartCoroutine (createSprite ());
		}

		_friendId.text = "ID:" + iList.inquiry_id.ToString ();
		_friendName.text = iList.friend_user_name;
		_starCount.text = iList.star_total_num.ToString ();
		_friendLatestStage.text = "ステージ" + iList.stage_no;

		// Only tab 0 with push_life_type exactly "1" locks the button and changes its label; any
		// other value leaves both as the prefab set them.
		if (iTabType == 0 && iList.push_life_type == "1") {

			_buttonDifferentiate.interactable = false;
			_textDifferentiate.text = "送信済み";
		}
	}

	/// <summary>
	/// Creates the sprite.
	/// </summary>
	/// <returns>The sprite.</returns>
	private IEnumerator createSprite() {

		// The load runs asynchronously, and the yield waits until the request completes before the
		// sprite is assigned.
		var request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.friends._squareFramePinkRoot, "SquareFramePink"));

		yield return request;
		_mageBackGround.sprite = (Sprite)request.asset;
	}

	/// <summary>
	/// Get The Image
	/// </summary>
	/// <returns>The sprite asset bundle.</returns>
	/// <param name="iSpriteName">I sprite name.</param>
	private IEnumerator GetSpriteAssetBundle(string iSpriteName) {

		var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Texture>(Path.Combine(ResourcePath.avatar._avatarImagesRoot, iSpriteName));
		yield return request;

		// Sprite.Create spans the whole texture with a pivot at its centre (0.5, 0.5).
		Texture2D iTexture = request.GetAsset<Texture2D> ();
		_avatarFriend.sprite = Sprite.Create (iTexture, new Rect(0.0f, 0.0f, iTexture.width, iTexture.height), Vector2.one * 0.5f);
	}
}
