using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using VALVINOR;

public class CommonWebViewCtrl : MonoBehaviour
{
	[SerializeField]
	private Vector2 m_Resolution = new Vector2(1080f, 1920f);
	public RectTransform _webViewScreen;
	public string _url;
	public UnityEngine.UI.Text _title;
	public bool _runOnEnabled;

	WebViewObject m_WebViewObject;

	[ContextMenu("Open")]
	public void open() {
		open(_url, _title.text);
	}

	public void open(string iURL, string iTitle) {
		gameObject.SetActive(true);

		if (m_WebViewObject != null) {
			Debug.LogWarning("WebView is loaded.");
			return;
		}

		_title.text = iTitle;
		StartCoroutine(showAsync(iURL));
	}

	[ContextMenu("Close")]
	public void close() {
		if( m_WebViewObject != null )
        {
			Destroy(m_WebViewObject.gameObject);
		}

		gameObject.SetActive(false);
	}

	void Start()
	{
		if (_runOnEnabled) {
			open(_url, _title.text);
		}
	}

    private IEnumerator showAsync(string iURL) {

		int top =    (int)(Screen.height * (1f / m_Resolution.y) * ((m_Resolution.y - _webViewScreen.rect.height) * 0.5f - _webViewScreen.anchoredPosition.y));
		int bottom = (int)(Screen.height * (1f / m_Resolution.y) * ((m_Resolution.y - _webViewScreen.rect.height) * 0.5f + _webViewScreen.anchoredPosition.y));
		int right =  (int)(Screen.width  * (1f / m_Resolution.x) * ((m_Resolution.x - _webViewScreen.rect.width) * 0.5f - _webViewScreen.anchoredPosition.x));
		int left =   (int)(Screen.width  * (1f / m_Resolution.x) * ((m_Resolution.x - _webViewScreen.rect.width) * 0.5f + _webViewScreen.anchoredPosition.x));

		m_WebViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        m_WebViewObject.Init(
            (msg) => {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            },
            false,
            "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
			msg => Debug.LogError(string.Format("CallOnError[{0}]", msg)),
            (msg) => {
                string[] spl = msg.Split('?');
                string url = spl[spl.Length - 1];
                if (BuildScenes.instance.isBuildScene(url) )
                {
                    SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene(url)._index);
                    Destroy(m_WebViewObject);
                }
             },			
			true
            );

		m_WebViewObject.SetMargins(left, top, right, bottom);
        m_WebViewObject.SetVisibility(true);
        if (iURL.StartsWith("http"))
        {
            m_WebViewObject.LoadURL(iURL.Replace(" ", "%20"));
        }
        else
        {
            var exts = new string[]{
                    ".html"
            };
            foreach (var ext in exts)
            {
                var url = iURL.Replace(".html", ext);
                var src = Path.Combine(Application.streamingAssetsPath, url);
                var dst = Path.Combine(Application.persistentDataPath, url);
                byte[] result = null;
                if (src.Contains("://"))
                {  // for Android
#if UNITY_2018_4_OR_NEWER
                var unityWebRequest = UnityEngine.Networking.UnityWebRequest.Get(src);
                yield return unityWebRequest.SendWebRequest();
                result = unityWebRequest.downloadHandler.data;
#else
                    var www = new WWW(src);
                    yield return www;
                    result = www.bytes;
#endif
                }
                else
                {
                    result = File.ReadAllBytes(src);
                }
                File.WriteAllBytes(dst, result);
                if (ext == ".html")
                {
                    m_WebViewObject.LoadURL("file://" + dst.Replace(" ", "%20"));
                    break;
                }
            }
        }
    }
}
