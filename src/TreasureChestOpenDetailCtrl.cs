/*
 * Fills the treasure chest result slots, one slot per incentive item. For each item it shows the
 * slot, sets the name and an "×count" label, and starts an async icon load. Types 1 to 4 load a
 * texture from an asset bundle under a root chosen by type. Any other type loads a present icon
 * from Resources. Each load is its own coroutine and writes only to its own slot index, so icons
 * can appear in any order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using AssetBundles;

public class TreasureChestOpenDetailCtrl : MonoBehaviour {

	[SerializeField]
	private GameObject[] _objectTreasureChest;

	[SerializeField]
	private Image[] _imageTreasureChestIcon;

	[SerializeField]
	private Text[] _textTreasureChestName;

	[SerializeField]
	private Text[] _textGetTreasureChestNum;

	public void onInitialize(List<TIncentiveItemVEntity> iDataList)
    {
		// Slot index shared by the four arrays. The list must not hold more items than each array
		// has slots, or the indexing throws.
		int aCounter = 0;

		foreach(var data in iDataList)
        {
			_objectTreasureChest[aCounter].SetActive(true);
			_textTreasureChestName[aCounter].text = data.incentive_item_name;
			_textGetTreasureChestNum[aCounter].text = "×" + data.incentive_num;
			// int.Parse throws on a non-numeric type, which stops filling the remaining slots.
			int aIncentiveType = int.Parse(data.incentive_type);
			if(aIncentiveType == 1 || // ブースト
				aIncentiveType == 2 || // プレチケ
				aIncentiveType == 3 || // スルチケ
				aIncentiveType == 4 // 食材
				)
            {
				// aCounter is passed by value, so each coroutine keeps the slot it was started for
				// even though the loop goes on incrementing.
				StartCoroutine(GetSpriteAssetBundle(data.incentive_item_cd, aCounter, aIncentiveType));
			}
            else
            {
				StartCoroutine(createSprite(aCounter, aIncentiveType));
			}
			aCounter++;
        }
    }

	private IEnumerator createSprite(int iCounter, int iSpriteType)
    {
		string aItem = string.Empty;

		// Type 5 gets the soy sauce icon. Every other type that reaches this method gets the coin
		// icon.
		if(iSpriteType == 5) // しょうゆ
        {
			aItem = "PresentIcon_SoySauce";
		}
        else // コイン
        {
			aItem = "PresentIcon_Coin";
		}

		var request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.home.PresentImagesRoot, aItem));
		yield return request;
		this._imageTreasureChestIcon[iCounter].sprite = (Sprite)request.asset;
		ImageSizeFitter.Fit(this._imageTreasureChestIcon[iCounter], this._imageTreasureChestIcon[iCounter].rectTransform.sizeDelta.x, this._imageTreasureChestIcon[iCounter].rectTransform.sizeDelta.y);
	}

	private IEnumerator GetSpriteAssetBundle(string iSpriteName, int iCounter, int iIncentiveType)
	{
		string aRoot = string.Empty;
		// Types 2 and 3 share the tickets root. A type outside 1 to 4 leaves aRoot empty, but
		// onInitialize only sends 1 to 4 here.
		switch(iIncentiveType)
		{
			case 1:
				aRoot = ResourcePath.commonTexture._boostsRoot;
				break;

			case 2:
				aRoot = ResourcePath.commonTexture._ticketsRoot;
				break;

			case 3:
				aRoot = ResourcePath.commonTexture._ticketsRoot;
				break;

			case 4:
				aRoot = ResourcePath.commonTexture._ingredientsRoot;
				// Ingredient textures carry a "_L" suffix, so code "X" loads ingredientsRoot/X_L.
				iSpriteName += "_L";
				break;
		}

		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Texture>(Path.Combine(aRoot, iSpriteName));
		yield return request;

		Texture2D iTexture = request.GetAsset<Texture2D>();
		// The bundle holds a texture rather than a sprite, so a sprite covering the whole texture
		// with a centre pivot (0.5, 0.5) is built here before the image is refitted.
		_imageTreasureChestIcon[iCounter].sprite = Sprite.Create(iTexture, new Rect(0, 0, iTexture.width, iTexture.height), Vector2.one * 0.5f);

		ImageSizeFitter.Fit(this._imageTreasureChestIcon[iCounter], this._imageTreasureChestIcon[iCounter].rectTransform.sizeDelta.x, this._imageTreasureChestIcon[iCounter].rectTransform.sizeDelta.y);
	}
}
