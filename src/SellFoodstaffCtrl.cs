/*
 * Drives a sell-quantity picker for one ingredient. initializeSetting loads its image, stores the
 * owned count as the maximum and the coin price per unit, and disables the sell button and left
 * arrow. onClickBtnToArrow then steps the chosen count, recomputes the coin total and greys out
 * whichever arrow has reached a bound. Two flags remember which arrow was last disabled, so it is
 * re-enabled on the next press. getFoodstaffNum hands the chosen count to the caller.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SellFoodstaffCtrl : MonoBehaviour {

	[SerializeField]
	public Image _foodstaffImsge;

	[SerializeField]
	public Text _foodstaffNum;

	[SerializeField]
	public Text _foodstaffMaxNum;

	[SerializeField]
	public Text _sellCoinNum;

	[SerializeField]
	public Button[] m_ArrowButton;

	[SerializeField]
	public Image[] m_ArrowImage;

	/// <summary>
	/// The caller's button, passed in through initializeSetting.
	/// </summary>
	private Button m_SellButton;
	private int _saveFoodstaffMaxNum;
	/// <summary>
	/// Chosen sell count; it starts at zero and only onClickBtnToArrow changes it.
	/// </summary>
	private int _saveFoodstaffNum;
	private int _sellIngredientsToCoin;
	/// <summary>
	/// True while the right arrow is greyed out; it starts false because a count of zero starts
	/// below the maximum.
	/// </summary>
	private bool _rightArrowOnFlag = false;
	/// <summary>
	/// True while the left arrow is greyed out; it starts true to match the disabled state set by
	/// initializeSetting.
	/// </summary>
	private bool _leftArrowOnFlag = true;

	public void initializeSetting(Button iRegistrationButton, DeepCopy.BaseCopy.Items iList, int iSellIngredientsToCoin) {

		var PATH = ResourcePath.commonTexture._ingredientsRoot;
		StartCoroutine (GetSpriteAssetBundle (PATH, iList.item_cd + "_L"));
		_saveFoodstaffMaxNum = iList.item_num;
		_sellIngredientsToCoin = iSellIngredientsToCoin;
		m_SellButton = iRegistrationButton;
		m_SellButton.interactable = false;
		m_ArrowImage [0].color = Color.gray;
		m_ArrowButton [0].interactable = false;
		// Shows the current count, which is zero on a fresh instance, in the coin field.
		_sellCoinNum.text = _saveFoodstaffNum.ToString ();
		_foodstaffMaxNum.text = "/" + _saveFoodstaffMaxNum;
		_foodstaffNum.text = _saveFoodstaffNum.ToString ();
	}

	/// <summary>
	/// Buttons to arrow.
	/// </summary>
	/// <param name="value">Value.</param>
	public void onClickBtnToArrow(int value) {

		// No clamp is applied: the count stays between 0 and the maximum only because the arrow
		// that would cross a bound is disabled there.
		_saveFoodstaffNum += value;
		_foodstaffNum.text = _saveFoodstaffNum.ToString ();
		// Example: 3 chosen at 20 coins each shows 60.
		_sellCoinNum.text = (_saveFoodstaffNum * _sellIngredientsToCoin).ToString ();

		// Any press re-enables the left arrow and the sell button if they were off; the zero check
		// below disables them again if the count has returned to zero.
		if (_leftArrowOnFlag) {
			m_ArrowImage [0].color = Color.white;
			m_ArrowButton [0].interactable = true;
			m_SellButton.interactable = true;
			_leftArrowOnFlag = false;
		}

		if (_rightArrowOnFlag) {
			m_ArrowImage [1].color = Color.white;
			m_ArrowButton [1].interactable = true;
			_rightArrowOnFlag = false;
		}

		// Zero is checked before the maximum, so with a maximum of 0 only the left arrow and the
		// sell button are disabled.
		if (_saveFoodstaffNum == 0) {
			m_ArrowImage [0].color = Color.gray;
			m_ArrowButton [0].interactable = false;
			m_SellButton.interactable = false;
			_leftArrowOnFlag = true;
		} else if (_saveFoodstaffNum == _saveFoodstaffMaxNum) {
			m_ArrowImage [1].color = Color.gray;
			m_ArrowButton [1].interactable = false;
			_rightArrowOnFlag = true;
		}
	}

	/// <summary>
	/// Gets the foodstaff number.
	/// </summary>
	/// <returns>The foodstaff number.</returns>
	public int getFoodstaffNum() {

		return _saveFoodstaffNum;
	}

	/// <summary>
	/// Get The Image
	/// </summary>
	/// <returns>The sprite asset bundle.</returns>
	/// <param name="iPATH">I path.</param>
	/// <param name="iSpriteName">I sprite name.</param>
	private IEnumerator GetSpriteAssetBundle(string iPATH, string iSpriteName) {

		var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Texture>(Path.Combine(iPATH, iSpriteName));
		yield return request;

		Texture2D iTexture = request.GetAsset<Texture2D> ();
		_foodstaffImsge.sprite = Sprite.Create (iTexture, new Rect(0.0f, 0.0f, iTexture.width, iTexture.height), Vector2.one * 0.5f);
		// Once the sprite is set, the image is fitted to its current rect width and height.
		ImageSizeFitter.Fit (_foodstaffImsge, _foodstaffImsge.rectTransform.sizeDelta.x, _foodstaffImsge.rectTransform.sizeDelta.y);
	}
}
