/*
 * Holds app-wide settings for a singleton kept across scene loads: static getters expose language,
 * AP rules and server paths, and the instance wires up analytics, exception reporting and
 * stage-info persistence. The path getters read the shared static urlList, so they return built-in
 * fallbacks until registerURLList is called. Because isDebugMode returns false, the getters and
 * initialize always take their non-debug branches.
 */
using UnityEngine;

/// <summary>
/// アプリケーションを管理
///
/// アプリケーション起動時に配置
/// </summary>
public class AppCtrl : VALVINOR.SingletonMonoBehaviour<AppCtrl> {

    /// <summary>
    /// クライアント、アセットサーバーのURL情報のエンティティ
    /// </summary>
    private static MBaseUrlListVEntity urlList;

    [Header("___Debugs___")]
    [SerializeField]
    private bool m_IsDebugMode;
    [SerializeField]
    private bool m_FreeAP;
    [SerializeField]
    private SystemLanguage m_Language = SystemLanguage.Japanese;
    [SerializeField]
    private string m_AssetBundleURL = "http://dev-server.example/assets/";
    [SerializeField]
    private int m_TargetFrameRate = 30;

    public static string environmentName {
        get { return "production"; }
    }

    /// <summary>
    /// 開発用のデバッグモードかどうか
    /// </summary>
    public static bool isDebugMode {
        get { return false; }
    }

    /// <summary>
    /// デバイスの国設定
    /// </summary>
    public static SystemLanguage systemLanguage {
        get {
            if (isDebugMode) {
                return GetInstance().m_Language;
            } else {
                return Application.systemLanguage;
            }
        }
    }

    /// <summary>
    /// AP無料で遊べるかどうか
    /// </summary>
    public static bool freeAP {
        get {
            // 通常はAPチェックあり
            if (isDebugMode) {
                return GetInstance().m_FreeAP;
            } else {
                return false;
            }
        }
    }

    /// <summary>
    /// サーバーのAPIパス
    /// </summary>
    /// <returns>The path.</returns>
    public static string apiPath {
        get {
            // Before registerURLList supplies an entity, a fixed fallback is returned; afterwards
            // the entity's field is returned as is.
            if (urlList == null)
                return "http://dev-server.example/api/";

            return urlList.api_path;
        }
    }

    /// <summary>
    /// アセットパス
    /// </summary>
    public static string assetBundlePath {
        get {
            if (urlList == null)
                return "http://dev-server.example/assets/";

            return urlList.asset_path;
        }
    }

    /// <summary>
    /// ウェブパス
    /// </summary>
    public static string webPath {
        get {
            // Here the fallback is an empty string rather than a path.
            if (urlList == null)
                return string.Empty;

            return urlList.web_path;
        }
    }

    /// <summary>
    /// イベントバナーパス
    /// </summary>
    public static string eventBannerPath {
        get {
            if (urlList == null)
                return "http://dev-server.example/eventbanners/";

            return urlList.event_banner_path;
        }
    }

    /// <summary>
    /// URLリスト（エンティティ）を登録
    /// </summary>
    /// <param name="iURLListEntity">クライアント、アセットサーバーのURL情報のエンティティ</param>
    public static void registerURLList(MBaseUrlListVEntity iURLListEntity) {
        // Replaces the source for every path getter at once; passing null restores the fallbacks.
        urlList = iURLListEntity;
    }

    /// <summary>
    /// Calls to this method are dropped at build time unless the ENV_PRODUCTION symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("ENV_PRODUCTION")]
    public static void sendAnalyticsLog(string iName, string iParameterName, string iParameterValue = "") {
        // Firebase Analyticsの送信
        Debug.Log("Send Firebase Log");
        // Google Analytics gets the same event as a path joined with '/': ("stage", "clear", "3")
        // gives "stage/clear/3", and the default empty value leaves a trailing slash.
        Firebase.Analytics.FirebaseAnalytics.LogEvent(iName, iParameterName, iParameterValue);

        // Google Analyticsの送信
        GetInstance().StartCoroutine(GoogleAnalyticsSender.LogScreenAsync(string.Join("/", new[] { iName, iParameterName, iParameterValue })));
    }

    /// <summary>
    /// Paired with OnDisable, which unsubscribes and saves, so the handler is not left attached and
    /// stage info is written back when the component goes away.
    /// </summary>
    void OnEnable() {
        UnityEngine.Application.logMessageReceived += logReciever;
        StageInfo.load();
    }
    void OnDisable() {
        UnityEngine.Application.logMessageReceived -= logReciever;
        StageInfo.save();
    }
    void logReciever(string condition, string stackTrace, LogType type) {
        // Only exceptions are reported, each as "condition (stackTrace)" through a new APILogger.
        if (type == LogType.Exception) {
            var logger = new APILogger();
            logger.Log(type, condition + " (" + stackTrace + ")");
        }
    }
    /// <summary>
    /// DontDestroyOnLoad applies only to root objects, hence the parent check; the frame rate ends
    /// up 30 because isDebugMode is false.
    /// </summary>
    protected override void initialize() {
        // 親がいない場合は親にならないようにDontDestroyにする
        if (transform.parent == null)
            DontDestroyOnLoad(gameObject);

        // TargetFrameRate設定
        if (isDebugMode) {
            Application.targetFrameRate = m_TargetFrameRate;
        } else {
            Application.targetFrameRate = 30;
        }

        // マルチタッチ無しに設定
        Input.multiTouchEnabled = false;
        // フルスクリーン無しに設定
        Screen.fullScreen = false;
    }
}
