/*
 * Builds a two-button purchase popup and decides, from the player's combined paid and free money,
 * whether accepting buys or takes the short-money path. createInstance instantiates the popup,
 * places the panel inside the popup's message area, and passes an accept handler to initialize.
 * initialize fills in the texts, the message variant and the button events. It also captures the
 * money total at that moment, so the accept handler compares the balance seen when the popup
 * opened against the price.
 */
using UnityEngine;

public class BuyAPPanelCtrl : MonoBehaviour {

	public enum BuyType {
		Default,
		ShortMoney,
	}

	[SerializeField]
	private UnityEngine.UI.Text		m_BuyMessage;
	[SerializeField]
	private UnityEngine.UI.Text		m_Money;

	[SerializeField]
	private LocalizedString			m_BuyMessage_Default;
	[SerializeField]
	private LocalizedString			m_BuyMessage_ShortMoney;

	public static CommonDGPopupCtrl createInstance(GameObject iResPopup, GameObject iResBuyAPPanel, UnityEngine.Events.UnityAction iOnShortMoney) {
		PopupCtrl topPopupController = VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
		Transform popupTransform = UnityEngine.Object.Instantiate<GameObject>(iResPopup).transform;
		CommonDGPopupCtrl popup = popupTransform.GetComponent<CommonDGPopupCtrl>();
		popup.setPrefab(iResBuyAPPanel);
		topPopupController.setParent(popupTransform);

		BuyAPPanelCtrl panel = popup.getPrefab().GetComponent<BuyAPPanelCtrl>();
		panel.transform.SetParent(popup._message.rectTransform, false);

		UnityEngine.Events.UnityAction<int> onAcceptEvent = (int money) => {
			// initialize checks the same price to pick the button text and message from the same
			// money value.
			if (money >= AppDefine.instance._nums._recover5APs) {
				VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance().startLoading();
				// Loading stays shown until buyAPAsync calls back; the coroutine runs on
				// SceneCtrl, so it keeps going even if this popup is destroyed.
				VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance().StartCoroutine(new UserDataCtrl().buyAPAsync(() => {
					VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance().stopLoading();
				}, null));
			} else {
				iOnShortMoney();
				Destroy(popup.gameObject);
			}
		};

		UnityEngine.Events.UnityAction onRejectEvent = () => {
			Destroy(popup.gameObject);
		};

		panel.initialize(popup, onAcceptEvent, onRejectEvent);

		return popup;
	}

	private void initialize(CommonDGPopupCtrl iPopup, UnityEngine.Events.UnityAction<int> iOnAcceptEvent, UnityEngine.Events.UnityAction iOnRejectEvent) {
				// ポップアップ
		 
		iPopup._panelSize = new Vector2(-(120f), 1100f);
		iPopup.setTitle("しょう油回復");
		iPopup.setMessage(string.Empty);
		iPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);

		TUserVEntity user = new UserDataCtrl().getUser();
		// Example: 3 paid plus 2 free gives 5; with a price of 5 the player gets the Default
		// message and the plain buy button.
		int money = user.money + user.money_free;

		string acceptText = money >= AppDefine.instance._nums._recover5APs ? "購入" : "ぐでたま\nゴールド購入";

		BuyType buyType = money >= AppDefine.instance._nums._recover5APs ? BuyType.Default : BuyType.ShortMoney;
		setBuyType(buyType);
			
		iPopup.setAcceptButtonText(acceptText, false);
		iPopup.setRejectButtonText("キャンセル", false);
			 

		iPopup.setOnAcceptEvent(() => {
			iOnAcceptEvent(money);
		});

		iPopup.setOnRejectEvent(() => {
			iPopup.close();
		});

		// Rejecting calls close, and this closed event is where the popup object is destroyed.
		iPopup.setOnClosedEvent(() => {
			Destroy(iPopup.gameObject);
		});

		m_Money.text = AppDefine.instance._nums._continueStage.ToString();
	}

	private void setBuyType(BuyType iType) {
		m_BuyMessage.text = iType == BuyType.Default ? m_BuyMessage_Default.ToString() : m_BuyMessage_ShortMoney.ToString();
	}
}
