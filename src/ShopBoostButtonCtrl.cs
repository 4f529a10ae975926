/*
 * Fills one boost-item shop button from an MShopBoostItemVEntity. It sets the name, price,
 * currency icon and item icon, and when sale_type is nonzero it also sets the sale tab, campaign
 * label, background and sale-type images. setData drives everything and starts coroutines that
 * load sprites either from an asset bundle or from Resources, so the images appear only after
 * setData has returned. setSaleType runs right after the sale coroutines start and can hide the
 * tab and campaign box again. setOnClickedEvent adds a listener to the Button on the same
 * GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using AssetBundles;

/**
 *  ブーストアイテムボタンの中身を生成するスクリプトです.
 */
public class ShopBoostButtonCtrl : MonoBehaviour {

    //23   ブーストアイテムの付属常駐画像(サブ画像[So-18_R.png]をタブ＆キャンペーンボックスと共に常駐させている).
    private const string BGIMAGETYPE = "Shop_FrameCampaign";
    //20 セール画像の付属画像(メイン画像[So-18_R.png]を常時展開させ、その前面にサブ画像[SO01～03.png]をセール対象の時のみ展開する).
    private const string SALETYPE = "ST00";
    //30 キャンペーンラベル表記ボックス
    [SerializeField]
    private GameObject m_CampaignBox = null;
    //12 ブーストアイテム１つ当たりのタブ表記
    [SerializeField]
    private GameObject m_TabBox = null;
    //2 ブーストアイテムの表記名
    [SerializeField]
    private Text m_ItemNameText = null;
    //7 ブーストアイテムの表記金額
    [SerializeField]
    private Text m_PriceText = null;
    //15 タブ(ブーストアイテムブロック括り)有効期限の表記テキスト
    [SerializeField]
    private Text m_SalePeriod = null;
    //17 画像が表す内容の表記テキスト
    [SerializeField]
    private Text m_SaleTypeText = null;
    //21 キャンペーンラベル
    [SerializeField]
    private Text m_CampaignText = null;
    //22   ブーストアイテムの付属常駐画像(サブ画像[So-18_R.png]をタブ＆キャンペーンボックスと共に常駐させている).
    [SerializeField]
    private Image m_BGImage = null;
    //16 セール画像の付属画像(メイン画像[So-18_R.png]を常時展開させ、その前面にサブ画像[SO01～03.png]をセール対象の時のみ展開する).
    [SerializeField]
    private Image m_SaleTypeImage = null;
    //25 各ブーストアイテムの発注画像
    [SerializeField]
    private Image m_ItemImage = null;
    /// <summary>
    /// Currency icons by position. setData expects at least two entries and switches from index 0
    /// to index 1 when price_type is 2; it never switches them back.
    /// </summary>
    [SerializeField]
    private List<GameObject> _currencyImage;

    // メンバー.
    public void setData(MShopBoostItemVEntity iEntity)
    {
        m_ItemNameText.text = iEntity.product_name;
        m_PriceText.text = iEntity.price_num.ToString ();
        if (iEntity.price_type == 2) {
            _currencyImage [0].SetActive (false);
            _currencyImage [1].SetActive (true);
        }

        // Icon names containing "BST" are loaded as textures from the boosts asset bundle path.
        // Any other name is loaded as a Sprite from the shop sale images folder in Resources.
        if (iEntity.product_icon.Contains ("BST")) {
            StartCoroutine (GetSpriteAssetBundle(iEntity.product_icon));
        } else {
            StartCoroutine (createBoostIconSprite (iEntity.product_icon));
        }


        // A sale_type of 0 leaves the tab, campaign box and sale image as the prefab has them. Any
        // other value shows them first, and setSaleType may then change them.
        if (iEntity.sale_type != 0) {
            m_TabBox.SetActive (true);
            // end_at is shown as received, with the suffix appended and no date formatting.
            m_SalePeriod.text = iEntity.end_at + "迄";


            m_CampaignBox.gameObject.SetActive (true);
            m_CampaignText.text = iEntity.sale_label;


            m_SaleTypeImage.gameObject.SetActive (true);

            // Both calls receive sale_type, but the background call ignores the number and loads
            // the fixed BGIMAGETYPE sprite.
            StartCoroutine (createSprite (iEntity.sale_type, this.m_BGImage,true));
            StartCoroutine (createSprite (iEntity.sale_type, this.m_SaleTypeImage,false));
            // This runs before either sprite coroutine has finished, so it only sets text,
            // visibility and rotation, never sprites.
            setSaleType (iEntity.sale_type);
        }
    }

    public void setOnClickedEvent(UnityEngine.Events.UnityAction  iCallback)
    {
        GetComponent<Button>().onClick.AddListener(iCallback);
    }

    /// <summary>
    /// Waits for the asset bundle operation, then wraps the texture in a sprite and passes the
    /// image with its current sizeDelta width and height to ImageSizeFitter.Fit.
    /// </summary>
    private IEnumerator GetSpriteAssetBundle(string iSpriteName){
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Texture>(Path.Combine(ResourcePath.commonTexture._boostsRoot, iSpriteName));
        yield return request;
        Texture2D iTexture = request.GetAsset<Texture2D> ();
        // The Rect covers the whole texture, and Vector2.one * 0.5f is the pivot (0.5, 0.5), the
        // sprite's centre.
        this.m_ItemImage.sprite = Sprite.Create (iTexture, new Rect (0, 0, iTexture.width, iTexture.height), Vector2.one * 0.5f);
        ImageSizeFitter.Fit(this.m_ItemImage, this.m_ItemImage.rectTransform.sizeDelta.x, this.m_ItemImage.rectTransform.sizeDelta.y);
    }

    private IEnumerator createBoostIconSprite(string iSpriteName)
    {
        // Loads the icon directly as a Sprite from Resources under the shop sale images root, then
        // fits it the same way as the asset bundle path.
        ResourceRequest request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.shop._saleImagesRoot, iSpriteName));
        yield return request;
        this.m_ItemImage.sprite = (Sprite)request.asset;
        ImageSizeFitter.Fit(this.m_ItemImage, this.m_ItemImage.rectTransform.sizeDelta.x, this.m_ItemImage.rectTransform.sizeDelta.y);
    }

    /// <summary>
    /// Create background Sprite.
    /// </summary>
    /// <param name="iSaleTypeNumber">背景に設定する画像の状態の識別子.</param>
	private IEnumerator createSprite(int iSaleTypeNumber, Image iImageSaleIcon, bool iBgImageFlag)
    {
        // iBgImageFlag picks the asset. False loads SALETYPE followed by the number, so sale_type
        // 2 loads "ST002"; true loads BGIMAGETYPE whatever the number is.
        ResourceRequest request = null;
        if (!iBgImageFlag) {
            request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.shop._saleImagesRoot, SALETYPE + iSaleTypeNumber.ToString()));
        } else {
            request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.shop._saleImagesRoot, BGIMAGETYPE));
        }

        yield return request;
        // Only the sale-type icon goes through ImageSizeFitter; the background sprite keeps the
        // image's layout size.
        if (!iBgImageFlag) {
            iImageSaleIcon.sprite = (Sprite)request.asset;
            ImageSizeFitter.Fit (iImageSaleIcon, iImageSaleIcon.rectTransform.sizeDelta.x, iImageSaleIcon.rectTransform.sizeDelta.y);
        } else {
            iImageSaleIcon.sprite = (Sprite)request.asset;
        }
    }

	//BoostItemBgImageのセールアイコンの表記を切り替える為のメソッド群※要求により、5,6番施設は対象外
    /// <summary>
    /// データー群のセールアイコン表記の判別
    /// </summary>
    /// <param name="iSaleTypeNumber">How to read the image.</param>
    private void setSaleType(int iSaleTypeNumber)
    {
        // Types 1 to 3 only change the label text. Type 4 hides the tab, campaign box and label
        // again and resets the sale image rotation to zero. Any other value changes nothing here.
        switch (iSaleTypeNumber) {
        case 1:
            m_SaleTypeText.text = "SALE";
            break;
        case 2:
            m_SaleTypeText.text = "増量";
            break;
        case 3:
            m_SaleTypeText.text = "限定";
            break;
        case 4:
            m_TabBox.SetActive (false);
            m_CampaignBox.gameObject.SetActive (false);
            m_SaleTypeText.gameObject.SetActive (false);
            m_SaleTypeImage.gameObject.transform.rotation = Quaternion.Euler (0f, 0f, 0f);
            break;
        default:
            break;
        }
    }
}
