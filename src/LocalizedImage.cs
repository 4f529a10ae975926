/*
 * Requests a per-language version of an Image's picture when the system language is not the
 * default one. Awake then starts a coroutine that builds a path from the language folder and the
 * current sprite's name, and passes it to a LoadImageAsyncCtrl added to the same object. _isDone
 * lets callers poll until that coroutine ends.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LocalizedImage : MonoBehaviour
{
    // Properties    ----------------------------------------------------------------

    private bool m_IsLoading = false;
    /// <remarks> 画像読み込みが完了したかどうか </remarks>
    public bool _isDone { get { return !m_IsLoading; } }


    // Methods    -------------------------------------------------------------------

    //================================================
    // private
    //================================================

    private void Awake() {
        if( AppCtrl.systemLanguage == StringData.defaultLanguage )
        {
            m_IsLoading = false;
        }else{
            m_IsLoading = true;
            StartCoroutine( loadImageAsync() );
        }
    }

    private IEnumerator loadImageAsync() {
        // The sprite assigned in the editor is the lookup key, so the Image must already have one
        // (a null sprite throws here), and the localized file must share its name.
        string imageName = GetComponent<Image>().sprite.name;

        string dir = string.Format(ResourcePath.localizeAsset._texturesRoot, AppCtrl.systemLanguage.ToString());
        yield return gameObject.AddComponent<LoadImageAsyncCtrl>().loadAsync(Path.Combine(dir, imageName), true);

        m_IsLoading = false;
    }
}
