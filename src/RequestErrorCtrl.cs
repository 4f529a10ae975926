/*
 * Shows one retry-or-title dialog for request errors and records the user's choice in static
 * fields, so any caller can poll _allowRetry, _allowExit and _error. execError stores the error
 * and opens the dialog unless one is already showing. The retry button sets the retry flag; the
 * other button stops scene coroutines, destroys SceneCtrl and loads the splash scene.
 */
using System;
using VALVINOR;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class RequestErrorCtrl
{
    private static GameObject s_PopupInstance = null; //!< エラーパネルのインスタンス

    private static bool s_AllowRetry;
    private static bool s_AllowExit;

    private static string s_Error;
    /// リトライが許可されているかどうか
    public static bool _allowRetry
    {
        get
        {
            // Retry counts as allowed whenever no dialog is open, so this reads true before any
            // error and again after either button closes the dialog.
            return s_PopupInstance == null || s_AllowRetry;
        }
    }

    /// タイトルへの移動が選択されたかどうか
    public static bool _allowExit
    {
        get
        {
            return s_AllowExit;
        }
    }

    /// 発生したエラー
    public static string _error
    {
        get
        {
            return s_Error;
        }
    }

    /// <summary>
    /// エラー状態のリセット
    /// </summary>
    public virtual void reset()
    {
        s_AllowRetry = false;
        s_AllowExit = false;
        s_Error = string.Empty;
    }

    /// <summary>
    /// エラーの実行
    /// </summary>
    /// <param name="iError">エラーコード</param>
    public virtual void execError(string iError)
    {
        s_Error = iError;
        // The error is stored before opening, so it is overwritten even when a dialog is already
        // open and no new one appears.
        openErrorPanel("通信エラー", "通信エラーが発生しました。", delegate(){ s_AllowRetry = true; }, delegate (){ s_AllowExit = true; AppSceneManager.Instance.StopAllCoroutines(); GameObject.DestroyImmediate(SceneCtrl.Instance.gameObject); SceneManager.LoadScene("Sc01Splash"); });
    }

    /// <summary>
    /// パネルを出す
    /// </summary>
    /// <param name="iOnAllowRetry">取得すると呼ぶメソッド</param>
    private void openErrorPanel(string iTitle, string iMessage, UnityAction iOnAllowRetry, UnityAction iOnAllowExit)
    {
        if (s_PopupInstance != null)
        {
            return;
        }

        // reset also clears s_Error, so the error is saved and restored around the call to keep
        // the one that triggered this dialog.
        string error = s_Error;
        reset();
        s_Error = error;

        // ダミーのポップアップの作成
        GameObject popupObj = Resources.Load<GameObject>(ResourcePath.popup._commonDG);
        CommonDGPopupCtrl popup = GameObject.Instantiate(popupObj).GetComponent<CommonDGPopupCtrl>();
        popup.transform.SetParent(SceneCtrl.Instance._overlayUI.transform, false);

        // ポップアップの詳細を設定
        popup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
        popup.setMessageType(PopupBase.MessageType.Simple);
        popup.setTitle(iTitle);
        popup.setMessage(iMessage);
        popup._panelSize = new Vector2(-120f, 600f);
        popup.setAcceptButtonText("リトライ", false);
        popup.setRejectButtonText("タイトルへ", false);

        // イベント設定リトライ
        popup.setOnAcceptEvent(delegate()
        {
            // リトライ
            iOnAllowRetry();

            // 終わり
            s_PopupInstance = null;
            // Clearing s_PopupInstance lets the next error open a new dialog.
            GameObject.Destroy(popup.gameObject);
        });

        // イベント設定エグジット
        popup.setOnRejectEvent(delegate ()
        {
            // タイトルへ
            iOnAllowExit();

            // 終わり
            s_PopupInstance = null;
            GameObject.Destroy(popup.gameObject);
        });

        // インスタンスを格納
        s_PopupInstance = popup.gameObject;

        // 開く
        popup.open();

    }
}
