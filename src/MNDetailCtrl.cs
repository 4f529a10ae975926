/*
 * Shows one reward in a detail popup: its sprite, sized to the image's current rect, and a "name ×
 * count" caption. It also plays a sound effect when the popup opens and can attach actions to a
 * button event. The common popup controller is looked up once in Awake, and it is only used when a
 * close action is attached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using AssetBundles;

public class MNDetailCtrl : MonoBehaviour {

	/// <summary>
	/// 共通ポップアップ管理（閉じる）
	/// </summary>
	CommonDGPopupCtrl   m_CommonDGPopupCtrl;

	[SerializeField] PlaySoundEffectEvent _playSoundEffectEvent;
	[SerializeField] private GameObject	m_ItemObject;
	[SerializeField] private Image		m_ItemImg;
	[SerializeField] private Text		m_ItemTxt;

	//=============================
	///	閉じるボタン実行後にポップアップを閉じるか否かのフラグ
	//=============================
	[Space]
	public bool				_disableOnButtonClicked			= true;


	private void Awake()
	{
		m_CommonDGPopupCtrl 		= FindObjectOfType<CommonDGPopupCtrl>();
	}

	/// <summary>
	/// The image is refitted to its existing rect size after the sprite is set. The caption for
	/// name "A" and count "3" is "A × 3".
	/// </summary>
	public void setItem(string iName, string iCount, Sprite iSprite){
		m_ItemImg.sprite	= iSprite;
		RectTransform aRect = m_ItemImg.rectTransform;
		ImageSizeFitter.Fit(m_ItemImg, aRect.sizeDelta.x, aRect.sizeDelta.y);
		m_ItemTxt.text		= string.Format ("{0} × {1}", iName, iCount);
	}

	/// <summary>
	/// SoundEffectを開いたタイミングで再生
	/// </summary>
	public void open(){
		_playSoundEffectEvent.play();
	}

	//=============================
	///	Private
	//=============================
	/// <summary>
	/// ボタンイベント設定
	/// <param name="iEvent">コライダーにセットするイベントオブジェクト</param>
	/// <param name="iAction">For this object, when we click</param>
	/// </summary>
	void setButtonEvent(UnityEvent iEvent, UnityAction iAction){
		// Clearing the event first keeps repeated calls from stacking listeners. Listeners fire in
		// the order they are added, so iAction runs before the popup closes.
		iEvent.RemoveAllListeners();
		if(iAction != null){
			iEvent.AddListener(iAction);
		}
		// When the flag is false, clicking runs only iAction and leaves the popup open.
		if(_disableOnButtonClicked){
			iEvent.AddListener(m_CommonDGPopupCtrl.close);
		}
	}
}
