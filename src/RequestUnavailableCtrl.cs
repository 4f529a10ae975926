/*
 * Queries server status at the "ss/chk" endpoint and shows a one-button notice whose button opens
 * a URL from the reply. The static _SceneCtrl object must be set through _sceneCtrl first.
 * setUnavailable adds this component to that object to run the request coroutine, and opening the
 * panel adds RebootCtrl there and removes this component again. Return code 900 gets its own title
 * and button label.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using VALVINOR;
using UnityEngine.SceneManagement;

/// <summary>
/// サーバステータス確認
/// </summary>
public class RequestUnavailableCtrl : MonoBehaviour
{
    private const string URL = "ss/chk";

    /// <summary>
    /// Static, so the object set through _sceneCtrl is shared by every instance, including ones
    /// created through Instance.
    /// </summary>
    private static GameObject _SceneCtrl; //!< ゲートのインスタンス

    private static RequestUnavailableCtrl sInstance;
    public GameObject _sceneCtrl
    {
        set
        {
            _SceneCtrl = value;
        }
    }

    public static RequestUnavailableCtrl Instance
    {
        get
        {
            if (RequestUnavailableCtrl.sInstance == null)
            {
                RequestUnavailableCtrl.sInstance = new RequestUnavailableCtrl();
            }

            return RequestUnavailableCtrl.sInstance;
        }
    }

    /// <summary>
    /// サーバステータスの確認
    /// </summary>
    public void setUnavailable(int iApiType)
    {
        _SceneCtrl.AddComponent<RequestUnavailableCtrl>();
        // The coroutine runs on the component just added, because StartCoroutine needs a component
        // on an active GameObject.
        _SceneCtrl.gameObject.GetComponent<RequestUnavailableCtrl>().StartCoroutine(execUnavailable(iApiType));
    }

    /// <summary>
    /// 通信実行
    /// </summary>
    public IEnumerator execUnavailable(int iApiType)
    {
        // サーバに接続
        Dictionary<string, object> OpenWith = new Dictionary<string, object>();

        // ゲーム起動時かつユーザが未登録の状態であればos_typeを渡す
        if (iApiType == 901 && new UserDataCtrl().getUser() == null)
        {
            OpenWith.Add("os_type", getOSType());
        }

        // loadEntityAsync calls returnValues with the reply dictionary.
        yield return AcquisitionDataCtrl.Instance.loadEntityAsync(URL, OpenWith, returnValues);
    }

    /// <summary>
    /// 数値の取得
    /// </summary>
    /// <param name="iData">取得したデータ</param>
    public void returnValues(Dictionary<string, object> iData)
    {
        // パネルを開き、閉じた際にゲートのメソッドを実行する
        openUnavailablePanel(Convert.ToInt32(iData["return_cd"]), iData["title"].ToString(), iData["message"].ToString(), delegate()
        {
            // return_cd, title and message are read at once and url only when the button is
            // pressed; any missing key throws KeyNotFoundException.
            Application.OpenURL(iData["url"].ToString());
        });
    }

    #region メンテナンスパネル処理

    /// <summary>
    /// パネルを出す
    /// </summary>
    /// <param name="iApiType">返却コード</param>
    /// <param name="iSubTitle">サブタイトル</param>
    /// <param name="iMassage">メッセージ</param>
    /// <param name="iOnExit">URL遷移</param>
    private void openUnavailablePanel(int iApiType, string iSubTitle, string iMassage, UnityAction iOnExit)
    {
        string mTitle = string.Empty;
        string mButton = string.Empty;

        // 900 shows the maintenance title with a button to the official site; every other code
        // shows a plain notice with an OK button.
        if (iApiType == 900)
        {
            mTitle = "メンテナンス中";
            mButton ="公式サイトへ";
        }
        else
        {
            mTitle= "お知らせ";
            mButton = "OK";
        }

        // ダミーのポップアップの作成
        GameObject popupObj = Resources.Load<GameObject>(ResourcePath.popup._commonSubTitleDG);
        CommonDGPopupCtrl popup = GameObject.Instantiate(popupObj).GetComponent<CommonDGPopupCtrl>();
        // The prefab must also carry CommonSubTitleDGPopupCtrl; the reply's title goes into the
        // subtitle, while mTitle is the main title.
        popup.gameObject.GetComponent<CommonSubTitleDGPopupCtrl>().SubTitle = iSubTitle;
        popup.name = "UnavailableDetail";
        popup.transform.SetParent(SceneCtrl.Instance._overlayUI.transform, false);

        // ポップアップの詳細を設定
        popup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        popup.setMessageType(PopupBase.MessageType.Simple);
        popup.setTitle(mTitle);
        popup.setMessage(iMassage);
        popup._panelSize = new Vector2(-120f, 900f);
        popup.setMessage(new Vector2(0f, 10f), new Vector2(-100f, -380f));
        popup.setOKButtonText(mButton, false);

        // イベント設定
        popup.setOnOKEvent(delegate
        {
            // URL遷移
            iOnExit();

        });

        // 開く
        popup.open();

        // リブート処理
        _SceneCtrl.AddComponent<RebootCtrl>();

        // ゲートを殺す
        Destroy(_SceneCtrl.gameObject.GetComponent<RequestUnavailableCtrl>());
    }

    #endregion
    /// <summary>
    /// OSタイプの取得
    /// </summary>
    /// <returns>OSタイプ</returns>
    private string getOSType()
    {
        // Codes: 1 for iOS, 2 for Android, 9 for the Mac or Windows editor, and -1 for any other
        // platform.
        string mOSType = "-1";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            mOSType = "1";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            mOSType = "2";
        }
        else if (Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.WindowsEditor)
        {
            mOSType = "9";
        }

        return mOSType;
    }
}
