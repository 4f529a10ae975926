/*
 * Fills a room-item shop button with the product name and the already-formatted price text, and
 * lets callers add listeners to its Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopRoomButtonCtrl : MonoBehaviour {

    [SerializeField]
    Text m_ItemNameText = null;
    [SerializeField]
    Text m_PriceText = null;

    // メンバー.
    public void setData(MShopRoomItemVEntity iEntity)
    {
        this.m_ItemNameText.text = iEntity.product_name;
        this.m_PriceText.text = iEntity.price_text;
    }

    public void setOnClickedEvent(UnityEngine.Events.UnityAction  iCallback)
    {
        GetComponent<Button>().onClick.AddListener(iCallback);
    }
}
