/*
 * Shows one ingredient row in the detail popup: the sprite, the owned and required counts, and a
 * background colour chosen by the caller, then fits the sprite into the image's current size.
 */
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;

public class REDetailIngredientCtrl : MonoBehaviour {

	[SerializeField] private Image m_REISImg = null;
	[SerializeField] private Image m_REISColor = null;
	[SerializeField] private Text m_REISUserTxt = null;
	[SerializeField] private Text m_REISCountTxt = null;

	public void setRecipeIngredients(Sprite iImage, int iCount, int iUser, Color iColor)
	{
		m_REISImg.sprite = iImage;
		m_REISUserTxt.text = string.Format("{0}",iUser);
		m_REISCountTxt.text = string.Format("{0}",iCount);
		m_REISColor.color = iColor;

		ImageSizeFitter.Fit( m_REISImg, m_REISImg.rectTransform.sizeDelta.x , m_REISImg.rectTransform.sizeDelta.y);
	}


}
