/*
 * Loads a sprite into the Image on the same object, from Resources or from an asset bundle. The
 * image is transparent while loading, and a no-image sprite is used when nothing loads. startLoad
 * only stores the load iterator; Update then advances it one step per frame and removes this
 * component once it completes. loadAsync instead returns the iterator for the caller to run. Both
 * routes end by invoking the optional callback with the Image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class LoadImageAsyncCtrl : MonoBehaviour
{
    //--------------------------------------------------
    // 画像読み込み
    // 同一スプライトアトラス内の画像をもとに、指定された画像を読み込む
    //-------------------------------------------------- 

    private Image m_Image = null;
    /// <summary>
    /// Optional; receives the Image after a load finishes or is aborted.
    /// </summary>
    private UnityAction<Image> m_OnFinished = null;
    /// <summary>
    /// Set by startLoad and advanced by Update; null means there is nothing to advance.
    /// </summary>
    private IEnumerator m_LoadIterator = null;
    /// <summary>
    /// Becomes true when the iterator has no more steps; Update then destroys this component, and
    /// the Image itself stays.
    /// </summary>
    private bool m_WasLoaded = false;
    /// <summary>
    /// The image's color saved when a load begins, restored afterwards because loading sets the
    /// image fully transparent.
    /// </summary>
    private Color m_ImageColor;


    /// <summary>
    /// 非同期読込 開始
    /// </summary>
    public void startLoad(string iResourcePath)
    {
        startLoad(iResourcePath, false);
    }

    public void startLoad(string iResourcePath, bool iIsAssetBundle)
    {
        startLoad(iResourcePath, iIsAssetBundle, null);
    }

    /// <summary>
    /// 非同期読込 開始
    /// </summary>
    public void startLoad(string iResourcePath, bool iIsAssetBundle, UnityAction<Image> iOnFinished)
    {
        m_Image = GetComponent<Image>();

        m_OnFinished = iOnFinished;

        // The flag picks the source; the iterator does not run here, so nothing loads until the
        // next Update.
        if (!iIsAssetBundle)
        {
            m_LoadIterator = loadFromResourceAsync(iResourcePath);
        }
        else
        {
            m_LoadIterator = loadFromAssetBundleAsync(iResourcePath);
        }
    }

    /// <summary>
    /// 非同期取得読み込み
    /// </summary>
    public IEnumerator loadAsync(string iResourcePath, bool iIsAssetBundle)
    {
        return loadAsync(iResourcePath, iIsAssetBundle, null);
    }

    /// <summary>
    /// 非同期取得読み込み
    /// </summary>
    public IEnumerator loadAsync(string iResourcePath, bool iIsAssetBundle, UnityAction<Image> iOnFinished)
    {
        m_Image = GetComponent<Image>();

        m_OnFinished = iOnFinished;

        // The returned iterator is not stored in m_LoadIterator, so Update leaves it alone and the
        // caller must drive it.
        return (iIsAssetBundle == true) ? loadFromAssetBundleAsync(iResourcePath) : loadFromResourceAsync(iResourcePath);
    }

    /// <summary>
    /// 中断
    /// </summary>
    /// <returns></returns>
    public void Abort()
    {
        // Clearing the iterator stops Update from advancing it; the color is restored and the
        // fallback and callback run as if the load had ended.
        m_LoadIterator = null;

        m_Image.color = m_ImageColor;

        onFinished(m_Image.sprite != null);

        if (m_OnFinished != null)
        {
            m_OnFinished(m_Image);
        }
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        if (m_WasLoaded != true && m_LoadIterator != null)
        {
            // One MoveNext per frame, so each yield inside the load functions costs one frame.
            m_WasLoaded = !m_LoadIterator.MoveNext();
        }

        if (m_WasLoaded == true)
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// 非同期読込
    /// </summary>
    private IEnumerator loadFromResourceAsync(string iResourcePath)
    {
        // The image stays transparent until the loaded sprite is assigned.
        m_ImageColor = m_Image.color;
        m_Image.color = Color.clear;

        ResourceRequest request = Resources.LoadAsync<Sprite>(iResourcePath);
        while (request.isDone == false)
        {
            yield return 0;
        }

        // The cast gives null if nothing exists at the path or the asset is not a sprite;
        // onFinished then swaps in the no-image sprite.
        m_Image.sprite = request.asset as Sprite;
        m_Image.color = m_ImageColor;

        onFinished(m_Image.sprite != null);

        if (m_OnFinished != null)
        {
            m_OnFinished(m_Image);
        }
    }

    /// <summary>
    /// 非同期読込
    /// </summary>
    private IEnumerator loadFromAssetBundleAsync(string iAssetBundleName)
    {
        m_ImageColor = m_Image.color;
        m_Image.color = Color.clear;

        // Same sequence as loadFromResourceAsync, but polls the asset bundle manager's load
        // operation instead of a ResourceRequest.
        AssetBundles.AssetBundleLoadAssetOperation request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(iAssetBundleName);

        while (request.IsDone() == false)
        {
            yield return 0;
        }

        m_Image.sprite = request.GetAsset<Sprite>();
        m_Image.color = m_ImageColor;

        onFinished(m_Image.sprite != null);

        if (m_OnFinished != null)
        {
            m_OnFinished(m_Image);
        }
    }

    /// <summary>
    /// 一時退避用のトラン
    /// </summary>
    private RectTransform getTempTr(Image iImage)
    {
        RectTransform rTr = new GameObject("Loading").AddComponent<Image>().rectTransform;
        rTr.SetParent(transform, false);
        rTr.anchoredPosition = iImage.rectTransform.anchoredPosition;
        rTr.position = iImage.rectTransform.position;
        rTr.sizeDelta = iImage.rectTransform.sizeDelta;
        rTr.GetComponent<Image>().sprite = Resources.Load<Sprite>(ResourcePath.commonTexture._loading);

        return rTr;
    }

    private void onFinished(bool iWasSucceeded)
    {
        // Only a failed load changes the sprite, to the shared no-image texture from Resources.
        if (iWasSucceeded == false)
        {
            GetComponent<Image>().sprite = Resources.Load<Sprite>(ResourcePath.commonTexture._noImage);
        }
    }
}
