/*
 * Drives the options scene. During initialization it loads the shared popup prefab, sets the BGM,
 * SE and push toggles (indexes 0, 1 and 2 of _toggleObjects) from saved state, and attaches a
 * click sound to each toggle. The BGM and SE handlers set sound volumes and store the choice
 * through SaveData under keys taken from Sc03Title. The cache button opens a confirmation popup.
 * Accepting it removes the per-bundle hash records, clears loaded bundles and the cache, downloads
 * the voice bundle again, and then switches to the title scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

using AssetBundles;

using VALVINOR;
using VALVINOR.SoundManagement;
using VALVINOR.PlayerPrefsManagement;

public class Sc77OptionSetting : SceneBase
{
    GameObject m_PopupCommonDG;
    CommonDGPopupCtrl m_CachePopup;
    [SerializeField]
    PopupCtrl _popupCtrl
    {
        // Resolved from the shared UI on every access, so popups are parented to whatever popup
        // controller SceneCtrl currently holds.
        get { return SceneCtrl.GetInstance()._sharedUI._popupCtrl; }
    }
    Sc03Title m_Sc03Title;

    //通知押下フラグ(通知設定有効時、再起動不要で、ONにするから)
    bool m_NotificationClickFlag = false;

    [SerializeField]
    AWSSDK.Examples.SNSExample m_SNSExample;
    [SerializeField] Toggle[] _toggleObjects;

    /// <summary>
    /// 起動後初めて通知設定を行ったかどうか
    /// ・FirebaseInstanceIDのTokenの取得を、通知設定を行うまで行わない
    /// ・初回起動から通知をオフにする場合は、取得要求しないために必要
    /// </summary>
    private bool m_FirstSetNotificationFlag = true;
    private bool m_ChangeFirstNotificationPermittedFlag = true;

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    protected override IEnumerator onInitialize()
    {
        m_Sc03Title = Sc03Title.Instance;
        // The prefab has to be loaded before createCachePopup instantiates it, which is why this
        // step comes first.
        ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return request;
        m_PopupCommonDG = request.asset as GameObject;

        // The toggles are set before the sound listeners are added, so the initial values do not
        // play click sounds.
        settingButtonEnabled();
        addPlaySoundEffectEvent();
    }

    protected override IEnumerator onTerminate()
    {
        return base.onTerminate();
    }

    void changeToggleStatus()
    {
    }

    //// キャッシュサイズの表示ポップアップ
    void createCachePopup()
    {
        // Keeps a single popup named CacheDetail by destroying any earlier instance before a new
        // one is built.
        if (m_CachePopup != null)
        {
            Destroy(m_CachePopup.gameObject);
        }

        m_CachePopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_CachePopup.name = "CacheDetail";
        m_CachePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        _popupCtrl.setParent(m_CachePopup.transform);

        //Title
        m_CachePopup.setTitle("キャッシュ");
        m_CachePopup.setPanel(new Vector2(-160f, 700f));

        //Message
        m_CachePopup.setMessage(new Vector2(0f, 30f), new Vector2(-80f, -320f));
        m_CachePopup.setMessageTxt(true);
        m_CachePopup.setMessage("キャッシュをクリアしますか？");

        //Cansel
        m_CachePopup.setCansel(true);
        m_CachePopup.setOnCanselEvent(() => {
            m_CachePopup.close();
        });

        //Decide
        m_CachePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
        m_CachePopup.setAcceptButtonText("はい", false);
        m_CachePopup.setOnAcceptEvent(() =>
        {
            AssetBundleManifest iManifest = SceneCtrl.GetInstance()._assetBundleManifest;

            // Each bundle name is a PlayerPrefs key that holds the hash last downloaded, and
            // deleting the key makes the hash check in downloadAsync request the bundle again.
            string[] all_assetbundles = iManifest.GetAllAssetBundles();
            foreach (var assetbundle in all_assetbundles)
            {
                PlayerPrefs.DeleteKey(assetbundle);
            }

            // Caching.CleanCache returns whether the cache was cleared, and that result is what
            // gets logged.
            AssetBundleManager.ClearLoadedAssetBundles();
            Debug.Log(Caching.CleanCache());

            // The download coroutine ends by changing to the title scene.
            StartCoroutine(downloadAsync());
        });

        //Cansel
        m_CachePopup.setRejectButtonText("いいえ", false);
        m_CachePopup.setOnRejectEvent(() =>
        {
            m_CachePopup.close();
        });
    }

    /// <summary>
    /// アセットダウンロード
    /// </summary>
    /// <returns>The async.</returns>
    IEnumerator downloadAsync()
    {
        // Loads the manifest first if SceneCtrl has none, so GetAllAssetBundles has something to
        // read.
        if (SceneCtrl.GetInstance()._assetBundleManifest == null)
        {
            yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
        }

        AssetBundleManifest iManifest = SceneCtrl.GetInstance()._assetBundleManifest;
        yield return downloadAsync(iManifest.GetAllAssetBundles(), false);
    }

    /// <summary>
    /// アセットダウンロード
    /// </summary>
    /// <param name="iAssetBundles">I asset bundles.</param>
    IEnumerator downloadAsync(string[] iAssetBundles, bool iIsFirstAssests)
    {
        if (SceneCtrl.GetInstance()._assetBundleManifest == null)
        {
            yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
        }

        // The list passed in and the flag are not read here; only this one bundle name is checked
        // against the manifest.
        string target_assetbundle_name = "audios/voice";
        var request_list = new Dictionary<string, Hash128>();

        AssetBundleManifest iManifest = SceneCtrl.GetInstance()._assetBundleManifest;

        Hash128 hash = iManifest.GetAssetBundleHash(target_assetbundle_name);
        // A bundle is queued when no hash is stored for it or when the stored string differs from
        // the manifest hash, for example after the cache button deleted the key.
        if (!PlayerPrefs.HasKey(target_assetbundle_name) ||
            !PlayerPrefs.GetString(target_assetbundle_name).Equals(hash.ToString()))
        {
            request_list.Add(target_assetbundle_name, hash);
        }

        string url = string.Empty;
        // The scene change after this loop runs whether each download succeeded, failed or timed
        // out, and also when nothing was queued.
        foreach (var request in request_list)
        {
            url = Path.Combine(AssetBundleManager.BaseDownloadingURL, request.Key);

            using (WWW www = WWW.LoadFromCacheOrDownload(url, request.Value))
            {
                // Yielding the progress float only waits one frame, so this polls every frame
                // until the download finishes or 300 seconds have passed since it started.
                float timeOut = Time.time;
                while (Time.time - timeOut < 300f && !www.isDone)
                {
                    yield return www.progress;
                }
                // After a timeout no hash is stored, so the bundle is queued again on the next
                // check.
                if (!www.isDone)
                {
                    Debug.LogError("Download was timeout.");
                }
                else if (string.IsNullOrEmpty(www.error))
                {
                    // The hash is saved only after a download without an error, so the next check skips
                    // this bundle.
                    PlayerPrefs.SetString(request.Key, request.Value.ToString());
                }
            }
        }

        // タイトルシーンに遷移
        SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc03Title")._index);
    }

    /// <summary>
    /// 変数を使ってボタンの状態設定
    /// </summary>
    void settingButtonEnabled()
    {
        //BGM
        if (!SingletonMonoBehaviour<SaveData>.GetInstance().get(m_Sc03Title._prefix, m_Sc03Title._keyB, false))
        {
            // The saved value is read with false as the last argument, and whenever it reads false
            // the BGM toggle is shown off.
            _toggleObjects[0].isOn = false;
        }
        else
        {
            // バックキーを押してシーン移動した後などを考慮
            _toggleObjects[0].isOn = true;
        }

        // SE
        if (!SingletonMonoBehaviour<SaveData>.GetInstance().get(m_Sc03Title._prefix, m_Sc03Title._keyS, false))
        {
            _toggleObjects[1].isOn = false;
        }
        else
        {
            // バックキーを押してシーン移動した後などを考慮
            _toggleObjects[1].isOn = true;
        }

        // PUSH
        _toggleObjects[2].isOn = LoaclPushCtrl.Instance.getLocalPushPermission();

        //Firebase初回起動終了
        m_FirstSetNotificationFlag = false;
    }

    void addPlaySoundEffectEvent()
    {
        foreach (var toggle in _toggleObjects)
        {
            // Each listener plays the PlaySoundEffectEvent on its own toggle's GameObject, so
            // every toggle needs that component.
            var iToggle = toggle;
            iToggle.onValueChanged.AddListener((bool x) => {
                iToggle.gameObject.GetComponent<PlaySoundEffectEvent>().play();
            });
        }
    }

    /// <summary>
    /// ボタンをクリックしたら呼ぶメソッドにtoggleステータス変更のメソッドを追加
    /// </summary>
    /// <param name="toggle">Toggle.</param>
    public void onClickBtnToBGM(Toggle toggle)
    {
        // Turning BGM off mutes both BGM and jingles and saves false; turning it on sets both
        // volumes to 1 and saves true.
        if (!toggle.isOn)
        {
            //ボリュームのオンオフ
            SingletonMonoBehaviour<SoundManager>.GetInstance().setBGMVolume(0);
            SingletonMonoBehaviour<SoundManager>.GetInstance().setJingleVolume(0);
            SingletonMonoBehaviour<SaveData>.GetInstance().set(m_Sc03Title._prefix, m_Sc03Title._keyB, false);

            Debug.Log("OFF!! BGM");
        }
        else
        {
            //ボリュームのオンオフ
            SingletonMonoBehaviour<SoundManager>.GetInstance().setBGMVolume(1);
            SingletonMonoBehaviour<SoundManager>.GetInstance().setJingleVolume(1);
            SingletonMonoBehaviour<SaveData>.GetInstance().set(m_Sc03Title._prefix, m_Sc03Title._keyB, true);

            Debug.Log("ON!! BGM");
        }

        // Flushes PlayerPrefs to disk right after the change.
        PlayerPrefs.Save();
    }

    public void onClickBtnToSE(Toggle toggle)
    {
        if (!toggle.isOn)
        {
            //ボリュームのオンオフ
            SingletonMonoBehaviour<SoundManager>.GetInstance().setSEVolume(0);
            // The SE toggle controls both sound effects and voice together, stored under the SE
            // key.
            SingletonMonoBehaviour<SoundManager>.GetInstance().setVoiceVolume(0);
            SingletonMonoBehaviour<SaveData>.GetInstance().set(m_Sc03Title._prefix, m_Sc03Title._keyS, false);

            Debug.Log("OFF!! Push SE");
        }
        else
        {
            //ボリュームのオンオフ
            SingletonMonoBehaviour<SoundManager>.GetInstance().setSEVolume(1);
            SingletonMonoBehaviour<SoundManager>.GetInstance().setVoiceVolume(1);
            SingletonMonoBehaviour<SaveData>.GetInstance().set(m_Sc03Title._prefix, m_Sc03Title._keyS, true);

            Debug.Log("ON!! Push SE");

        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// 通知設定ボタン処理
    /// </summary>
    /// <param name="toggle"></param>
    public void onClickBtnToPushNotification(Toggle toggle)
    {
        // The toggle value is not read here. m_FirstSetNotificationFlag stays true until
        // settingButtonEnabled finishes, so setting the toggle during initialization does not open
        // the settings. m_NotificationClickFlag then blocks further opens until the app resumes
        // from pause.
        if (!m_FirstSetNotificationFlag && !m_NotificationClickFlag)
        {
            m_NotificationClickFlag = true;
            //AndroidならChannel、iOSなら通知ポップアップ.
            LoaclPushCtrl.Instance.openLocalPushSettings();
        }
    }

    /// <summary>
    /// キャッシュボタンを押したらポップアップ出す
    /// </summary>
    public void onClickBtnToCache()
    {
        // The popup is built on first use and reused after that.
        if (m_CachePopup == null)
        {
            createCachePopup();
        }
        m_CachePopup.open();
    }

    #region Unity event functions

    void OnDestroy()
    {
        // Destroys every child of the shared popup container, not only the popup this scene
        // created.
        foreach( Transform t in _popupCtrl.transform )
        {
            Destroy(t.gameObject);
        }        
    }

    private void OnApplicationPause(bool iPause) 
    {
        //ポーズ(アプリ中断)解除時にトグルボタンを相対合わせる
        if (!iPause)
        {
            // Re-reads the permission on resume, which also clears the click flag so the settings
            // can be opened again.
            _toggleObjects[2].isOn = LoaclPushCtrl.Instance.getLocalPushPermission();
            m_NotificationClickFlag = false;
        }
    }

    #endregion

    /// <summary>
    /// PUSH：Token取得API完了
    /// </summary>
    private void finishTokenApi(int iReturnCd)
    {
        // Return codes other than 0, 1 and 2 produce no log.
        switch (iReturnCd)
        {
            case 0:
                Debug.Log("Successful acquisition of token");
                break;
            case 1:
                Debug.LogWarning("Server Error");
                break;
            case 2:
                Debug.LogWarning("Token Error");
                break;
        }
    }
}
