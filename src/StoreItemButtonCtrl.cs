/*
 * Fills one store item's button from a MStoreItemVEntity and wires its buy action. setData always
 * sets the name and price texts, hides the campaign box when the description is empty, and for a
 * nonzero sale type shows the tab and end date, starts two coroutines that load sprites from
 * Resources, and sets the tab label. setData only turns boxes off or on in those branches, so
 * visibility left by an earlier call carries over. setOnClickedEvent swaps the buy button's
 * callback.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// StoreItemボタンコントロール
/// </summary>
public class StoreItemButtonCtrl : MonoBehaviour
{

    #region インスペクター設定値

    /// <summary>
    /// キャンペーン枠
    /// </summary>
    [SerializeField]
    private GameObject m_CampaignBox;

    /// <summary>
    /// タブ枠
    /// </summary>
    [SerializeField]
    private GameObject m_TabBox;

    /// <summary>
    /// タブアイコン
    /// </summary>
    [SerializeField]
    private Image m_SaleTypeImage;

    /// <summary>
    /// 背景画像
    /// </summary>
    [SerializeField]
    private Image m_BGImage;

    /// <summary>
    /// 数量
    /// </summary>
    [SerializeField]
    private Text m_NumText;

    /// <summary>
    /// キャンペーン文言
    /// </summary>
    [SerializeField]
    private Text m_CampaignText;

    /// <summary>
    /// タブテキスト
    /// </summary>
    [SerializeField]
    private Text m_SaleTypeText;

    /// <summary>
    /// 期限
    /// </summary>
    [SerializeField]
    private Text m_SalePeriod;

    /// <summary>
    /// 価格表示テキスト
    /// </summary>
    [SerializeField]
    private Text m_BuyPriceText;

    /// <summary>
    /// 購入ボタン
    /// </summary>
    [SerializeField]
    private Button m_BuyButton;
    #endregion

    /// <summary>
    /// 背景画像ファイル名
    /// </summary>
    private const string BGIMAGETYPE = "Shop_FrameCampaign";

    /// <summary>
    /// セールタイプファイル名
    /// </summary>
    private const string SALETYPE = "ST00";

    /// <summary>
    /// セールデータ設定
    /// </summary>
    /// <param name="iEntity">表示データEntity</param>
    /// <param name="iCounter">API呼び出し単位</param>
    public void setData(MStoreItemVEntity iEntity, int iCounter)
    {
        //キャンペーン表示文言設定
        if (iEntity.product_description == string.Empty)//空文字の場合
        {
            // Only hidden here; a non-empty description just sets the text and leaves the box's
            // active state as it was.
            m_CampaignBox.SetActive(false);
        }
        else
        {
            m_CampaignText.text = iEntity.product_description;
        }
        //影増量表示文言設定
        m_NumText.text = iEntity.product_name;
        //価格表示文言設定
        m_BuyPriceText.text = iEntity.price_label;

        //セールタイプが0以外
        if (iEntity.sale_type != 0)
        {
            m_TabBox.SetActive(true);
            //期限表示文言設定
            m_SalePeriod.text = iEntity.end_at + "迄";
            // The icon is made active before its sprite arrives, so it shows its previous sprite
            // until the load finishes.
            m_SaleTypeImage.gameObject.SetActive(true);
            //背景画像表示
            StartCoroutine(createSprite(iEntity.sale_type, m_BGImage, true));
            // Both loads run in parallel; which one finishes first does not matter because each
            // writes a different Image.
            StartCoroutine(createSprite(iEntity.sale_type, m_SaleTypeImage, false));
            // Runs at once, before either sprite has loaded. For type 4 this hides the tab box
            // just turned on, while the icon stays active.
            setSaleType(iEntity.sale_type);
        }
    }

    /// <summary>
    /// ボタンイベント設定
    /// </summary>
    /// <param name="iCallback">ボタンイベント</param>
    public void setOnClickedEvent(UnityEngine.Events.UnityAction iCallback)
    {
        // Clearing first keeps exactly one callback when a reused button is set again; otherwise
        // one click would fire every callback ever added.
        m_BuyButton.onClick.RemoveAllListeners();
        m_BuyButton.onClick.AddListener(iCallback);
    }

    /// <summary>
    /// セールタイプ設定
    /// </summary>
    /// <param name="iSaleTypeNumber"></param>
    private void setSaleType(int iSaleTypeNumber)
    {
        // Values other than 1 to 4 leave the tab text as it was.
        switch (iSaleTypeNumber)
        {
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
                m_TabBox.SetActive(false);
                m_SaleTypeText.gameObject.SetActive(false);
                // Type 4 shows only the icon, so its rotation is set back to zero.
                m_SaleTypeImage.gameObject.transform.rotation = Quaternion.Euler (0, 0, 0);
                break;
        }
    }

    /// <summary>
    /// セールタイプに応じたタブ画像設定
    /// </summary>
    /// <param name="iSaleTypeNumber">セールタイプ</param>
    /// <param name="iImageSaleIcon">タブ画像</param>
    /// <param name="iBgImageFlag">背景画像判別フラグ</param>
    private System.Collections.IEnumerator createSprite(int iSaleTypeNumber, Image iImageSaleIcon, bool iBgImageFlag)
    {
        ResourceRequest request = null;

        // The icon path appends the type number to the prefix, e.g. type 2 gives "ST002"; the
        // background always uses one fixed file, whatever the type.
        if (iBgImageFlag == false)
        {
            //タブ画像設定
            request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.shop._saleImagesRoot, SALETYPE + iSaleTypeNumber));
        }
        else
        {
            //背景画像設定
            request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.shop._saleImagesRoot, BGIMAGETYPE));
        }
        // Yielding a ResourceRequest resumes this coroutine after the asynchronous load completes.
        yield return request;
        if (iBgImageFlag == false)
        {
            // If no sprite exists at the path, asset is null and the image is left without a
            // sprite.
            iImageSaleIcon.sprite = request.asset as Sprite;
            //セールアイコンをイメージに合わせてリサイズ
            ImageSizeFitter.Fit(iImageSaleIcon, iImageSaleIcon.rectTransform.sizeDelta.x, iImageSaleIcon.rectTransform.sizeDelta.y);
        }
        else
        {
            // The background keeps its rect size; only the icon is refitted.
            iImageSaleIcon.sprite = request.asset as Sprite;
        }
    }
}
