/*
 * Captures the region under _cursor, or the whole screen, into a texture, saves it as a JPEG on a
 * worker thread and shows it in _preview. captureScreenShot checks m_IsCapture so only one capture
 * coroutine runs at a time. Before capturing, the coroutine hides this canvas group, the shared UI
 * and each visible button image, waits for the end of the frame and reads the pixels; once the
 * save ends it restores them all. Start loads any saved JPEG into the preview.
 */
using UnityEngine;
using System.Linq;
using System.IO;
using System.Threading;
using UnityEngine.UI;
using VALVINOR;
using System.Collections;

// スクリーンショット機能
[RequireComponent(typeof(CanvasGroup))]
public class ScreenShotCtrl : MonoBehaviour {
	// 撮影用カメラ
	public Camera _camera;

	// 撮影範囲参照用のUI
	public RectTransform _cursor;

	// スクショのプレビュー表示用UI
	public RawImage _preview;

	// 画面全体をスクショするフラグ
	public bool _isFullScreenMode;

	// 画像のセーブ先
	private string m_SavePath;

	[SerializeField]
	private int m_ScreenWidth = 1080;

	[SerializeField]
	private int m_ScreenHeight = 1920;

	private bool m_IsCapture;

	private Thread m_SaveThread;

	// 撮影範囲のサイズ
	public Vector2 _captureSize {
		get {
			if(_isFullScreenMode) {
				return new Vector2(Screen.width, Screen.height);
			}

			// The cursor rect is in a 1080x1920 reference layout; scaling by screen size over
			// reference size converts it to pixels, e.g. a rect 540 wide on a screen 2160 wide
			// captures 1080 pixels.
			return new Vector2(
				(float)Screen.width / m_ScreenWidth * _cursor.rect.width,
				(float)Screen.height / m_ScreenHeight * _cursor.rect.height);
		}
	}

	// スクリーンショットを取る
	public void captureScreenShot() {
		if(!m_IsCapture) {
			m_IsCapture = true;
			StartCoroutine(captureAsync());
		}
	}

	private void Start() {
		//セーブ先のパスを取得
		m_SavePath = Path.Combine(Application.persistentDataPath, "Capture.jpg");

		if(_camera == null) {
			_camera = Camera.main;
		}

		// A zero pivot puts _cursor.position at the rect's lower-left corner, matching the
		// bottom-left origin that ReadPixels uses.
		_cursor.pivot = Vector2.zero;

		if (File.Exists(m_SavePath))
		{
			FileStream    _fileStream = new FileStream(m_SavePath,FileMode.Open);
			BinaryReader  _binaryReader = new BinaryReader(_fileStream);
			byte[] _binary_data= _binaryReader.ReadBytes((int)_fileStream.Length); 
			_fileStream.Close();

			var loadTexture = new Texture2D((int)_captureSize.x,(int)_captureSize.y,TextureFormat.ARGB32,false);
			//テクスチャに読み込み
			if (loadTexture.LoadImage(_binary_data))
			{
				//画像に表示
				_preview.texture = loadTexture;
			}
			else
			{
				// 失敗
				Debug.LogError("Read error!");
			}
		}
	}

	private IEnumerator captureAsync() {
		if (m_IsCapture) {
			//スクショに写らないようにフェードさせる
			GetComponent<CanvasGroup>().alpha = 0.0f;

			SceneCtrl.GetInstance()._sharedUI.setEnable(false);

			var buttons = FindObjectsOfType<Button>().Where(arg => {
				return arg.image != null && arg.image.enabled;
			}).ToArray();

			foreach(var button in buttons) {
				button.image.enabled = false;
			}

			// ReadPixels has to run after rendering finishes, so the hidden UI is already absent
			// from the frame it reads.
			yield return new WaitForEndOfFrame();
			//開始位置(左下)
			var cursorPoint = Vector2.zero;

			if(!_isFullScreenMode) {
				cursorPoint = _camera.WorldToScreenPoint(_cursor.position);
			}
			var captureSize = _captureSize;

			//テクスチャに描画&Export
			var tex = new Texture2D((int)captureSize.x, (int)captureSize.y, TextureFormat.RGB24, false);

			tex.ReadPixels(new Rect(cursorPoint, captureSize), 0, 0);
			tex.Apply();

			SceneCtrl.GetInstance().startLoading();

			// スクリーンショットをファイルセーブ
			if(m_SaveThread == null) {
				var bytes = tex.EncodeToJPG();
				m_SaveThread = new Thread(() => saveScreenShot(bytes, m_SavePath));
			}
			m_SaveThread.Start();

			//5分タイムアウト
			var time = Time.time;
			while(m_SaveThread.IsAlive) {
				yield return 0;
				// After 300 seconds the loop stops waiting; the thread is dropped, not aborted.
				if(Time.time - time >= 300) {
					Debug.LogError("Timeout!");
					break;
				}
			}
			m_SaveThread = null;

			_preview.texture = tex;

			//プレビュー表示が終わったらフェードを戻す
			foreach(var button in buttons) {
				button.image.enabled = true;
			}

			SceneCtrl.GetInstance().stopLoading();
			SceneCtrl.GetInstance()._sharedUI.setEnable(true);

			GetComponent<CanvasGroup>().alpha = 1.0f;
			m_IsCapture = false;
		}
	}

	//ファイルを書き込み
	private void saveScreenShot(byte[] bytes,string filePath) {
		byte[] binary = bytes;
		Debug.Log ("file path -> " + filePath);
		// An empty path skips the write.
		if (filePath.Length > 0) {
			File.WriteAllBytes(filePath,binary);
		}
	}
}
