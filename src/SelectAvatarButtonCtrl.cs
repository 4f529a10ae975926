/*
 * Drives one entry in the avatar list. setData stores the avatar record and shows its name, a mark
 * for the current avatar and a favorite mark. setIsSelected toggles the selection highlight.
 * setOnTappedEvent wires the attached Button to a callback that receives this control, so the
 * owner can read _entity from it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VALVINOR;

public class SelectAvatarButtonCtrl : MonoBehaviour
{
	#region delegate
	public delegate void OnTapped(SelectAvatarButtonCtrl iButton);
	#endregion

	#region デザイナーからの取得変数
	//-----------------------------------------------------------------------
	[SerializeField]
	private Image m_Favorite;
	[SerializeField]
	private Image m_CheckCurrent;
	[SerializeField]
	private Image m_Selected;
	[SerializeField]
	private Image m_AvatarImage;
	[SerializeField]
	private Text m_AvatarName;
	//-----------------------------------------------------------------------
	#endregion

	#region プロパティ
	//-----------------------------------------------------------------------
	public TUserAvatarListVEntity _entity { get; private set; }

	public Image _image
	{
		get
		{
			return m_AvatarImage;
		}
	}
	//-----------------------------------------------------------------------
	#endregion

	#region メソッド
	//-----------------------------------------------------------------------
	#region set
	public void setData(TUserAvatarListVEntity iEntity, bool iIsCurrent)
	{
		_entity = iEntity;
		m_AvatarName.text = _entity.avatar_name;
		m_CheckCurrent.enabled = iIsCurrent;
		// The favorite mark shows only when favorite_flg is exactly the string "1"; any other
		// value hides it.
		m_Favorite.enabled = iEntity.favorite_flg.Equals("1");
	}

	public void setIsSelected(bool iIsSelected)
	{
		m_Selected.enabled = iIsSelected;
	}

	public void setOnTappedEvent(OnTapped iAction)
	{
		Button button = GetComponent<Button>();
		// Clearing first means a second call to setOnTappedEvent replaces the handler instead of
		// adding another one beside it.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() => {
			if (iAction != null)
			{
				iAction(this);
			}
		});
	}
	#endregion
	//-----------------------------------------------------------------------
	#endregion
}
