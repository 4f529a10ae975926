/**
 * 画像のアスペクト比を維持して、最大コンテンツフィット
 */
using UnityEngine;
 
/// <summary>
/// Scales an Image's RectTransform size to fit inside a maximum box while keeping the sprite's
/// pixel aspect ratio.
/// </summary>
public class ImageSizeFitter  {
	
	public static void Fit (UnityEngine.UI.Image iImage, float iMaxWidth, float iMaxHeight) {

		if (iImage == null || iImage.sprite == null) {
			Debug.LogError("Image or Image.sprite is null.");
			return;
		}

		Vector2 	imageSize = iImage.sprite.rect.size;
		// Whichever side overflows more by ratio decides: a 200x100 sprite in a 100x100 box gives
		// 2 against 1, so FitWidth sets 100x50.
		if (imageSize.x / iMaxWidth > imageSize.y / iMaxHeight) FitWidth(iImage, iMaxWidth);
		else FitHeight(iImage, iMaxHeight);
	}
 
	private static void FitWidth (UnityEngine.UI.Image iImage, float iMaxWidth) {

		if (iImage == null || iImage.sprite == null) {
			Debug.LogError("Image or Image.sprite is null.");
			return;
		}

		Vector2 		imageSize = iImage.sprite.rect.size;
 
		// 新しいサイズを取る
		float	scale    = iMaxWidth / imageSize.x;
		float	maxWidth = iMaxWidth;
		// Height takes the same scale as width, which keeps the aspect ratio.
		float	maxHeight = imageSize.y * scale;
 
		// リサイズ適用
		iImage.rectTransform.sizeDelta = new Vector2(maxWidth, maxHeight);
	}
	
	private static void FitHeight (UnityEngine.UI.Image iImage, float iMaxHeight) {
		
		if (iImage == null || iImage.sprite == null) {
			Debug.LogError("Image or Image.sprite is null.");
			return;
		}
		
		Vector2 		imageSize = iImage.sprite.rect.size;
		
		// 新しいサイズを取る
		float	scale     = iMaxHeight / imageSize.y;
		// Width takes the scale derived from the height, which keeps the aspect ratio.
		float	maxWidth = imageSize.x * scale;
		float	maxHeight = iMaxHeight;
		
		// リサイズ適用
		iImage.rectTransform.sizeDelta = new Vector2(maxWidth, maxHeight);
	}
}
