/*
 * Fills one row of the user's item list. The tab type picks the name background, the texture
 * folder and whether the sell button shows; the item count and description are then written for
 * any tab. The image loads in a coroutine, so the sprite appears later and is fitted to the
 * image's rect.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UserItemBarCtrl : MonoBehaviour {

	[SerializeField]
	public GameObject[] _nameBackGround;

	[SerializeField]
	public Image _imageItem;

	[SerializeField]
	public Text[] _nameText;

	[SerializeField]
	public Text _numHaveItem;

	[SerializeField]
	public Text _nameItem;

	[SerializeField]
	public Text _itemDescription;

	[SerializeField]
	public Button _buttonSell;

	public void createContentDetails(GameObject iInstanceObject, DeepCopy.BaseCopy.Items list, int iTabType) {

		string PATH = string.Empty;
		// Tab 0 uses the boosts folder. Tab 1 uses the ingredients folder with an "_L" suffix and
		// shows the sell button. Tab 2 uses the tickets folder with the second name background.
		// Other values load no image and set no name.
		switch(iTabType) {

			case 0:
				_nameBackGround [0].gameObject.SetActive (true);
				_nameText [0].text = list.item_name;
				PATH = ResourcePath.commonTexture._boostsRoot;
				StartCoroutine (GetSpriteAssetBundle (PATH, list.item_cd));
				break;

			case 1:
				_nameBackGround [0].gameObject.SetActive (true);
				_nameText [0].text = list.item_name;
				_buttonSell.gameObject.SetActive (true);
				PATH = ResourcePath.commonTexture._ingredientsRoot;
				StartCoroutine (GetSpriteAssetBundle (PATH, list.item_cd + "_L"));
				break;

			case 2:
				_nameBackGround [1].gameObject.SetActive (true);
				_nameText [1].text = list.item_name;

				PATH = ResourcePath.commonTexture._ticketsRoot;
				StartCoroutine (GetSpriteAssetBundle (PATH, list.item_cd));
				break;

			default :
				break;
		}

		// Written after the switch, so even an unknown tab still shows the count and description.
		_numHaveItem.text = list.item_num.ToString ();
		_itemDescription.text = list.item_description;
	}

	/// <summary>
	/// Get The Image
	/// </summary>
	/// <returns>The sprite asset bundle.</returns>
	/// <param name="iPATH">I path.</param>
	/// <param name="iSpriteName">I sprite name.</param>
	private IEnumerator GetSpriteAssetBundle(string iPATH, string iSpriteName) {

		var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Texture>(Path.Combine(iPATH, iSpriteName));
		yield return request;

		// The sprite spans the whole texture with a centred pivot, then the image is fitted to its
		// rect.
		Texture2D iTexture = request.GetAsset<Texture2D> ();
		_imageItem.sprite = Sprite.Create (iTexture, new Rect(0.0f, 0.0f, iTexture.width, iTexture.height), Vector2.one * 0.5f);
		ImageSizeFitter.Fit (_imageItem, _imageItem.rectTransform.sizeDelta.x, _imageItem.rectTransform.sizeDelta.y);
	}
}
