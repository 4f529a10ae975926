/*
 * Shows one ingredient button. setREISImg loads the small ingredient sprite asynchronously from a
 * code, and setREISView returns the transform under which REISDetailCtrl places that ingredient's
 * text rows.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class REISButtonCtrl : MonoBehaviour {

	[SerializeField] private Image m_REISImage = default(Image);
	[SerializeField] private Transform m_REISParent = null;

	private IEnumerator setSprite(string spriteName)
	{
        // Appends the small-size suffix, so code X loads X_S from the ingredients root.
        string iSpriteName = spriteName + "_S";

		var request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.commonTexture._ingredientsRoot, iSpriteName));
		yield return request;
		var asset = request.GetAsset<Sprite>();
		yield return asset;

		m_REISImage.sprite = asset;
		RectTransform rect = m_REISImage.rectTransform;
		ImageSizeFitter.Fit( m_REISImage, rect.sizeDelta.x , rect.sizeDelta.y );
	}

	/// <summary>
	/// REISEntityを受け取ってそれを表示する
	/// </summary>
	public void setREISImg(string iRecipeCD)
	{
		StartCoroutine(setSprite(iRecipeCD));
	}

	/// <summary>
	/// REISImageの親を返す
	/// </summary>
	public Transform setREISView()
	{
		return m_REISParent;
	}
}
