/*
 * Fills a purchase popup from a boost shop entry. It sets the currency icon, the optional sale
 * badge and label, and the price, description and warning texts. The item and sale images load in
 * coroutines, so they appear after setBoostData returns. Anything not switched on here keeps its
 * prefab state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;

public class ShopBuyPopupCtrl : PopupBase {

	/// <summary>
	/// Joined with the sale number to form an image name; for example, 2 gives "ST002".
	/// </summary>
	private const string SALETYPE = "ST00";

	[Header("UI")]
	[SerializeField] private GameObject _campaignObject;
	[SerializeField] private GameObject _saleObject;
	[SerializeField] private Text _campaignText;
	[SerializeField] private Text _saleText;
	[SerializeField] private Text _priceText;
	[SerializeField] private Text _descriptionText;
	[SerializeField] private Text _warnimgText;
	[SerializeField] private Image _itemImage;
	[SerializeField] private Image _saleImage;
	[SerializeField] private List<GameObject> _currencyImage;
	public Button _btnItemDescription;

	public void setBoostData(MShopBoostItemVEntity iEntity,string iWarningText) {
		// コインorジェム
		if ( iEntity.price_type == 2) {
			_currencyImage[0].SetActive(false);
			_currencyImage[1].SetActive(true);
		}

		// サーバから正しくデータが来てるかどうか
		if (iEntity.sale_type != 0) {
			_campaignObject.gameObject.SetActive(true);
			_saleObject.gameObject.SetActive(true);


			_campaignText.text = iEntity.sale_label;
			StartCoroutine(createSprite(iEntity.sale_type, _saleImage));
			setSaleType(iEntity.sale_type);
		}

		_priceText.text = iEntity.price_num.ToString();
		_descriptionText.text = iEntity.description;
		_warnimgText.text = iWarningText;

		// ショップのアイコンリソースの規則
		if (iEntity.product_icon.Contains("BST")) {
			StartCoroutine(GetSpriteAssetBundle(iEntity.product_icon));
		} else {
			StartCoroutine(createBoostIconSprite(iEntity.product_icon));
		}
	}

	//セール表示にSALEの不要なリソースファイル名に対応するため
	private void setSaleType(int iSaleTypeNumber) {

		// Case 4 hides the campaign object and label and clears the badge's rotation. Unlisted
		// numbers leave the label text unchanged.
		switch (iSaleTypeNumber) {
		case 1:
			_saleText.text = "SALE";
			break;
		case 2:
			_saleText.text = "増量";
			break;
		case 3:
			_saleText.text = "限定";
			break;
		case 4:
			// 非表示
			_campaignObject.gameObject.SetActive(false);
			_saleText.gameObject.SetActive(false);
			_saleImage.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);
			break;
		default:
			break;
            }
        }

	private IEnumerator GetSpriteAssetBundle(string iSpriteName) {
		var request = AssetBundleManager.LoadAssetAsync<Texture>(Path.Combine(ResourcePath.commonTexture._boostsRoot,iSpriteName));
		yield return request;
		//APIからボーナスのアセットバンドルファイル名で来た時
		Texture2D iTexture = request.GetAsset<Texture2D>();
		// The sprite covers the whole texture with a centered pivot and is then fitted to the
		// image's current size.
		_itemImage.sprite = Sprite.Create(iTexture, new Rect(0, 0, iTexture.width, iTexture.height), Vector2.one * 0.5f);
		ImageSizeFitter.Fit(_itemImage, _itemImage.rectTransform.sizeDelta.x, _itemImage.rectTransform.sizeDelta.y);
	}

	private IEnumerator createBoostIconSprite(string iSpriteName) {
		//APIからボーナスのリソースファイル名で来た時
		var request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.shop._saleImagesRoot, iSpriteName));
		yield return request;
		_itemImage.sprite = (Sprite)request.asset;
		ImageSizeFitter.Fit(_itemImage, _itemImage.rectTransform.sizeDelta.x, _itemImage.rectTransform.sizeDelta.y);
	}

	private IEnumerator createSprite(int iSaleTypeNumber, Image iImageSaleIcon) {

		var request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.shop._saleImagesRoot, SALETYPE + iSaleTypeNumber.ToString()));
		yield return request;
		iImageSaleIcon.sprite = (Sprite)request.asset;
		ImageSizeFitter.Fit(iImageSaleIcon, iImageSaleIcon.rectTransform.sizeDelta.x, iImageSaleIcon.rectTransform.sizeDelta.y);
	}
}
