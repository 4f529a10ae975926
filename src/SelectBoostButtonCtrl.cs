/*
 * Drives one boost item button. setData stores the boost record, shows its count, starts loading
 * its image from the boost texture root, fits it to 130 by 130 when the load finishes, and sets
 * the check mark. updateBoostCount changes the stored count in place and refreshes the label.
 * setIsChecked toggles the mark, and setOnTappedEvent routes the Button click to a callback that
 * receives this control.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VALVINOR;
using System.IO;

/// <summary>ブーストデータのボタンでの制御を行うクラス</summary>
public class SelectBoostButtonCtrl : MonoBehaviour
{
	#region delegate
	public delegate void OnTapped(SelectBoostButtonCtrl iButton);
	#endregion
	#region デザイナーからの取得変数
	//-----------------------------------------------------------------------
	[SerializeField]
	private Image m_Image;											//!< ブースト画像
	[SerializeField]
	private Text m_Amount;											//< ブースト個数
	[SerializeField]
	private Image m_Checked;										//< 選択中の画像
	//-----------------------------------------------------------------------
	#endregion

	#region プロパティ
	//-----------------------------------------------------------------------
	public TUserItemBoostVEntity _entity { get; private set; }

	public Image _image
	{
		get
		{
			return m_Image;
		}
	}
	//-----------------------------------------------------------------------
	#endregion

	#region メソッド
	//-----------------------------------------------------------------------
	#region set
	public void setData(TUserItemBoostVEntity iEntity)
	{
		_entity = iEntity;

		m_Amount.text = string.Format("{0:0}", _entity.item_num);

		// ブーストカスタマイズ画面
		LoadImageAsyncCtrl loadBoost = m_Image.gameObject.AddComponent<LoadImageAsyncCtrl>();
		loadBoost.startLoad(Path.Combine(ResourcePath.commonTexture._boostsRoot, iEntity.item_cd), iIsAssetBundle: true,

			iOnFinished: (Image image) => {
				ImageSizeFitter.Fit(image, 130f, 130f);
			}
		);

		// The check shows only when boost_selected_type is "1" and at least one item remains, so a
		// selected boost with a count of 0 stays unchecked.
		m_Checked.enabled = iEntity.boost_selected_type == "1" && iEntity.item_num > 0;
	}

	public void updateBoostCount(int iAddCount)
	{
		// This changes item_num on the stored entity itself, and a negative value lowers it. For
		// example, a count of 3 with iAddCount -1 becomes 2.
		_entity.item_num += iAddCount;
		m_Amount.text = _entity.item_num.ToString();
	}

	public void setOnTappedEvent(OnTapped iAction)
	{
		Button button = GetComponent<Button>();
		button.onClick.RemoveAllListeners();
		// Clearing the listeners before adding means a repeat call replaces the handler. A null
		// iAction leaves the click doing nothing.
		button.onClick.AddListener(() => {
			if (iAction != null)
			{
				iAction(this);
			}
		});
	}

	public void setIsChecked(bool iIsChecked)
	{
		m_Checked.enabled = iIsChecked;
	}
	#endregion
	//-----------------------------------------------------------------------
	#endregion
}
