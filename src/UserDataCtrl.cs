/*
 * Keeps the single locally stored user record in step with the server and manages the saved AP
 * recovery time. Each coroutine posts to an endpoint through the inherited POSTAsync and reads the
 * response text from the inner iterator's Current. On success it deserializes the user found under
 * BaseVEntity<TUserVEntity>.s_SaveKey and passes it to replaceUser, which swaps the static list,
 * saves it and raises onReplaceUser. The AP methods also read and write a timestamp in SaveData
 * under TimeCtrl's prefix and AP key. addApRemainingTime records the earlier value in
 * m_SaveBeforeTime so that recoveryAPAsync can put it back when the server rejects the call.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BR.MiniJSON;
using UnityEngine.Events;
using System.Linq;
using VALVINOR.PlayerPrefsManagement;
using VALVINOR;

/// <summary>
/// ユーザに関するデータ操作クラス。
/// </summary>
public class UserDataCtrl : DataCtrl {
    
    /// <summary>
    /// ユーザデータを置き換えたときに通知を受け取る。
    /// </summary>
    public static UnityAction onReplaceUser;

    //AP計算前保存用変数
    private string m_SaveBeforeTime;
    
    /// <summary>
    /// ユーザ情報を返します
    /// </summary>
    public TUserVEntity getUser()
    {
        //最新状態に更新して
        BaseVEntity<TUserVEntity>.load();

        //空チェック
        if (BaseVEntity<TUserVEntity>.s_DataList == null || BaseVEntity<TUserVEntity>.s_DataList.Count == 0)
        {
            // Null when nothing has been saved or the saved list is empty, so a caller has to
            // allow for there being no user.
            return null;
        }

        // Only the first entry counts; replaceUser always stores a one-element list, so there is
        // normally nothing else.
        return BaseVEntity<TUserVEntity>.s_DataList.FirstOrDefault();
    }

    /// <summary>
    /// ユーザ情報を置き換えます
    /// </summary>
    /// <param name="iUser">ユーザ</param>
    public void replaceUser(TUserVEntity iUser)
    {
        // A null user leaves the stored data unchanged, but the listeners below are still
        // notified.
        if(iUser != null)
        {
            // The whole list is replaced rather than appended to, so getUser returns exactly this
            // user, and save persists it before listeners run.
            BaseVEntity<TUserVEntity>.s_DataList = new List<TUserVEntity>() { iUser };
            BaseVEntity<TUserVEntity>.save();
        }
        else
        {
            Debug.LogWarning("'iUser' is Null.");
        }

        // Listeners fire after the save, so a handler that calls getUser sees the new data.
        if (onReplaceUser != null)
        {
            onReplaceUser();
        }
    }

    /// <summary>
    /// Posts the new avatar code. On error the coroutine's last yielded value is -1 and nothing is
    /// stored; otherwise the returned user replaces the stored one.
    /// </summary>
    public IEnumerator updateUserAvatarAsync(string iAvatarCd)
    {
        IEnumerator mIterator = POSTAsync("u/suav", new Dictionary<string, object>()
        {
            {"avatar_cd", iAvatarCd }
        });
        // Yielding the inner iterator lets the coroutine runner drive it; the code after this line
        // reads its last yielded value as the response string.
        yield return mIterator;

        //エラー判定
        if (isReturnedError(mIterator.Current.ToString()))
        {
            yield return -1;
            yield break;
        }

        //ヘッダ情報を取得
        var mMessageHeader = Json.Deserialize(mIterator.Current.ToString()) as Dictionary<string, object>;

        //---------------------------------------------
        //ユーザー情報
        //---------------------------------------------
        TUserVEntity mEntity;
        // The reply must hold the user under the entity's save key; the dictionary indexer throws
        // KeyNotFoundException when that key is absent.
        mEntity = deserializeToEntity<TUserVEntity>(mMessageHeader[BaseVEntity<TUserVEntity>.s_SaveKey]);
        //ユーザ情報を登録します
        replaceUser(mEntity);

        yield break;
    }

    /// <summary>
    /// ユーザのAPを消費する。
    /// </summary>
    /// <param name="iOnReturnedError">エラー通知を受けるデリゲート。null可</param>
    public IEnumerator consumeAPAsync(UnityAction iOnReturnedError)
    {
        //APAPI用ハッシュ
        var aOpenWith = new Dictionary<string, object>();

        //必要なハッシュを作成。APが5より多いなら作成不要
        if (getUser().ap > 5)
        {
            // Above 5 AP the request carries no body and no recovery time.
            aOpenWith = null;
        }
        //APが5だったら
        else if (getUser().ap == 5)
        {
            // At exactly 5 AP the server time is fetched first; setApRemainingTime stores it as
            // the new recovery start, and the value it yields (the time string, or 0 on error) is
            // sent.
            IEnumerator mTimeIterator = getServerTimeAsync(getUser().user_id, 0, "Japanese", setApRemainingTime);
            yield return mTimeIterator;
            //ハッシュ追加
            aOpenWith.Add("recovery_ap_remaining_time", mTimeIterator.Current.ToString());
        }
        else//AP4以下ならば
        {
            // At 4 AP or fewer the saved recovery time is reused and reformatted as "yyyy-MM-dd
            // HH:mm:ss"; DateTime.Parse throws if the saved value is empty or unreadable.
            DateTime aRestTime = DateTime.Parse(SaveData.GetInstance().get(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME, string.Empty));
            //ハッシュ追加
            aOpenWith.Add("recovery_ap_remaining_time", aRestTime.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        IEnumerator mIterator = POSTAsync("u/sua", aOpenWith);
        yield return mIterator;

        //エラー判定
        if (isReturnedError(mIterator.Current.ToString()))
        {
            // On error the user is not replaced and no push count is set; the error callback is
            // optional.
            if (iOnReturnedError != null) iOnReturnedError();
            yield break;
        }

        //ヘッダ情報を取得
        var mMessageHeader = Json.Deserialize(mIterator.Current.ToString()) as Dictionary<string, object>;

        //---------------------------------------------
        //ユーザー情報
        //---------------------------------------------
        TUserVEntity mEntity;
        mEntity = deserializeToEntity<TUserVEntity>(mMessageHeader[BaseVEntity<TUserVEntity>.s_SaveKey]);
        //ユーザ情報を登録します
        replaceUser(mEntity);
        // The push controller receives the entity only after replaceUser has saved it.
        LoaclPushCtrl.Instance.setCountPushAP(mEntity);
        yield break;
    }
    
    /// <summary>
    /// ユーザがAPを購入し、セーブデータの保存を行う。
    /// 
    /// </summary>
    /// <param name="iOnSucceed">通信成功通知を受けるデリゲート</param>
    /// <param name="iOnReturnedError">エラー通知を受けるデリゲート。null可</param>
    public IEnumerator buyAPAsync(UnityAction iOnSucceed, UnityAction iOnReturnedError)
    {
        // Buying AP sends no parameters; the server decides the result.
        IEnumerator mIterator = POSTAsync("u/saam", null);
        yield return mIterator;

        //エラー判定
        if (isReturnedError(mIterator.Current.ToString()))
        {
            if (iOnReturnedError != null) iOnReturnedError();
            yield break;
        }

        //ヘッダ情報を取得
        var mMessageHeader = Json.Deserialize(mIterator.Current.ToString()) as Dictionary<string, object>;

        //---------------------------------------------
        //ユーザー情報
        //---------------------------------------------
        TUserVEntity mEntity;
        mEntity = deserializeToEntity<TUserVEntity>(mMessageHeader[BaseVEntity<TUserVEntity>.s_SaveKey]);
        //ユーザ情報を登録します
        replaceUser(mEntity);
        LoaclPushCtrl.Instance.setCountPushAP(mEntity);
        // Runs only after a successful reply and after the user is saved; unlike the error
        // callback, it is invoked without a null check.
        iOnSucceed();
        yield break;
    }

    /// <summary>
    /// ユーザのAPを回復し、セーブデータの保存を行う。
    /// </summary>
    /// <param name="iUserId">ユーザID</param>
    /// <param name="iLang">言語</param>
    /// <param name="iAP">APの回復数</param>
    /// <param name="iGrantFlag">加算フラグ。
    /// true:日付保存部分を回復時間加算。
    /// false:日付保存部分を現在日時に更新</param>
    public IEnumerator recoveryAPAsync(int iUserId, string iLang, int iAP, bool iGrantFlag)
    {
        //APAPI用ハッシュ
        var aOpenWith = new Dictionary<string, object>();
        // Stays empty unless the time-shift branch runs; the failure branch below tests it to
        // decide whether to roll the saved time back.
        string aSaveTime = string.Empty;

        //かならずあるので作成
        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang", iLang);
        // User id, language and AP count are always sent, whichever branch runs.
        aOpenWith.Add("ap_num", iAP);

        //加算or現在時刻に更新
        if (iGrantFlag == false && getUser().ap < 4)
        {
            // Only for a non-grant recovery while AP is under 4. For example, with iAP 2 and a
            // _restAPMinutes of 30, a saved time of 12:00 becomes 13:00, and that is sent.
            aSaveTime = addApRemainingTime(iAP);

            //ハッシュ追加
            aOpenWith.Add("recovery_ap_remaining_time", aSaveTime);
        }

        IEnumerator mIterator = this.POSTAsync("u/saa", aOpenWith);
        yield return mIterator;

        //レスポンスは文字列型
        var mData = mIterator.Current.ToString();
        //JSONにデータを
        var mJson = Json.Deserialize(mData) as Dictionary<string, object>;

        //戻り値が正常か
        if (Convert.ToInt32(mJson["return_cd"]) == 0)
        {
            //ユーザ情報を取得
            TUserVEntity mEntity = deserializeToEntity<TUserVEntity>(mJson[BaseVEntity<TUserVEntity>.s_SaveKey]);

            // A success reply without a user logs and ends here; the shifted AP time is kept in
            // this case.
            if (mEntity == null)
            {
                Debug.LogError("User data not returned.");
                yield break;
            }

            // replaceUser works only on static data, so a fresh instance has the same effect as
            // this one.
            var mDataCtrl = new UserDataCtrl();
            mDataCtrl.replaceUser(mEntity);
            LoaclPushCtrl.Instance.setCountPushAP(mEntity);
        }
        else if (aSaveTime != string.Empty)
        {
            // Restores the AP time saved before addApRemainingTime, only when that branch ran.
            SaveData.GetInstance().set(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME, m_SaveBeforeTime);
        }
    }

    /// <summary>
    /// 新しいユーザを取得する
    /// </summary>
    public IEnumerator requestNewUserAsync()
    {
        // One of the codes from getOSType: "1", "2", "9" or "-1".
        string osType = getOSType();
        string deviceOS = SystemInfo.operatingSystem;
        string deviceName = SystemInfo.deviceModel;
        var mDictionary = new Dictionary<string, object>() { { "os_type", osType }, {"device_os",deviceOS},{"device_name",deviceName} };

        // The response is left entirely to POSTEntityAsync; this method does nothing after it
        // finishes.
        IEnumerator mWaitCoroutine = POSTEntityAsync<TUserVEntity>("u/scu", mDictionary);
        yield return mWaitCoroutine;
    }

    /// <summary>
    /// ログインを行う
    /// </summary>
    /// <param name="iCallback"></param>
    public IEnumerator loginAsync(UnityAction<int> iCallback)
    {
        // Fetch user
        var mUser = getUser();
        // Without a stored user an empty inquiry id is sent.
        string mInquiryId = mUser != null ? mUser.inquiry_id : string.Empty;

        //APAPI用ハッシュ
        var aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("inquiry_id", mInquiryId);

        IEnumerator mIterator = POSTAsync("u/sl", aOpenWith);
        yield return mIterator;

        //レスポンスは文字列型
        var mData = mIterator.Current.ToString();
        //JSONにデータを
        var mJson = Json.Deserialize(mData) as Dictionary<string, object>;

        //エラー判定
        if (isReturnedError(mIterator.Current.ToString()))
        {
            // On error nothing is stored, but the callback below still runs.
            Debug.LogError("User data not returned.");
        }
        else
        {
            //ヘッダ情報を取得
            var mMessageHeader = Json.Deserialize(mIterator.Current.ToString()) as Dictionary<string, object>;
            TUserVEntity mEntity;
            mEntity = deserializeToEntity<TUserVEntity>(mMessageHeader[BaseVEntity<TUserVEntity>.s_SaveKey]);
            //ユーザ情報を登録します
            replaceUser(mEntity);
        }

        // The callback gets the server's return_cd on both paths; because mJson is read
        // unconditionally, every reply must contain that key.
        iCallback(Convert.ToInt32(mJson["return_cd"]));
    }

    /// <summary>
    /// ユーザを取得
    /// </summary>
    /// <param name="iUserId"></param>
    public IEnumerator getUserInfoAsync(int iUserId)
    {
        // Looks up a user by id without storing it; the caller reads the result from the
        // coroutine's final Current.
        IEnumerator mIterator = POSTAsync("u/gui", new Dictionary<string, object>()
        {
            {"user_id", iUserId}
        });

        yield return mIterator;
        //エラー判定
        if (isReturnedError(mIterator.Current.ToString()))
        {
            Debug.LogError("User data not returned.");
            // On error the final yielded value is null.
            yield return null;
            yield break;
        }
        //JSON形式の情報を
        var mDeserialized = Json.Deserialize(mIterator.Current.ToString()) as Dictionary<string, object>;

        TUserVEntity mEntity;
        mEntity = deserializeToEntity<TUserVEntity>(mDeserialized[BaseVEntity<TUserVEntity>.s_SaveKey]);
        // The last yielded value is the entity, which may be null if deserialization yields
        // nothing.
        yield return mEntity;
    }

    /// <summary>
    /// ログを送信
    /// </summary>
    /// <param name="iUserId">ユーザID</param>
    /// <param name="iLogType">ログ種類</param>
    /// <param name="iMessage">メッセージ</param>
    public IEnumerator sendLogAsync(int iUserId, string iLogType, string iMessage)
    {
        string os = getOSType();

        // The log time is the device's local clock with milliseconds, and the user id is sent as a
        // string.
        IEnumerator mIterator = POSTAsync("log/sl", new Dictionary<string, object>()
        {
            {"log_time",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")},
            {"log_type",iLogType},
            {"log_text",iMessage},
            {"os_type",os},
            {"user_id",iUserId.ToString()},
            {"device_os", SystemInfo.operatingSystem},
            {"device_name",SystemInfo.deviceModel}
        });
        // The response is not examined, so a failed log send goes unnoticed.
        yield return mIterator;
    }

    /// <summary>
    /// サーバ時間を取得
    /// </summary>
    /// <param name="iUserId">ユーザID</param>
    /// <param name="iAP">APの数(回復時には0を代入)</param>
    /// <param name="iCallback">コールバック(保存時に使用)</param>
    public IEnumerator getServerTimeAsync(int iUserId, int iAP, string ilang, UnityAction<int, int, string> iCallback)
    {
        // The language is passed through; consumeAPAsync always uses "Japanese".
        IEnumerator mIterator = POSTAsync("ss/gst", new Dictionary<string, object>()
        {
            {"user_id",iUserId},
            {"lang", ilang }
        } );
        yield return mIterator;
        string mData = mIterator.Current.ToString();

        //例外処理
        if (!isReturnedError(mIterator.Current.ToString()))
        {
            //JSONにデータを
            var mJson = Json.Deserialize(mData) as Dictionary<string, object>;
            //コールバックに値を渡してAPIを動かす
            iCallback(iUserId, iAP, Convert.ToString(mJson["SvCurrentTime"]));

            // The callback runs before this yield, so the time is already saved when the caller
            // reads the yielded string.
            yield return Convert.ToString(mJson["SvCurrentTime"]);
        }
        else
        {
            // On error the callback is skipped and the final value is the int 0; consumeAPAsync
            // then sends "0" as the recovery time.
            yield return 0;
        }
    }

    /// <summary>
    /// サーバ時刻を保存する
    /// </summary>
    /// <param name="iUserId"></param>
    /// <param name="iAP"></param>
    /// <param name="iSvCurrentTime"></param>
    private void setApRemainingTime(int iUserId, int iAP, string iSvCurrentTime)
    {
        // Only the time string is saved, as given; the user id and AP arguments are not used.
        SaveData.GetInstance().set(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME, iSvCurrentTime);
    }

    /// <summary>
    /// サーバ日時にAPの回復時間分を加算する
    /// </summary>
    /// <returns></returns>
    private string addApRemainingTime(int iAP)
    {
        // Throws when the saved value is empty or cannot be parsed as a date.
        DateTime aSaveTime = DateTime.Parse(SaveData.GetInstance().get(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME, string.Empty));
        // Kept in the default culture format so recoveryAPAsync can write it back if the server
        // call fails.
        m_SaveBeforeTime = aSaveTime.ToString();

        // Shifts the saved time by iAP multiplied by _restAPMinutes minutes; iAP 0 leaves it
        // unchanged but still rewrites it in the default format.
        SaveData.GetInstance().set(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME, aSaveTime.AddMinutes(iAP * AppDefine.instance._nums._restAPMinutes).ToString());
        // Re-reads what was just saved and reformats it as "yyyy-MM-dd HH:mm:ss" for the request.
        return DateTime.Parse(SaveData.GetInstance().get(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME, string.Empty)).ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// OSの種類を判断
    /// </summary>
    /// <returns>OSコード　iOS:1　Android:2　エディタ:9　その他:-1</returns>
    private string getOSType()
    {
        // Any platform not matched below, including standalone desktop players and other editors,
        // reports "-1".
        string retValue = "-1";

        //iOS
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            retValue = "1";
        }
        //Android
        else if (Application.platform == RuntimePlatform.Android)
        {
            retValue = "2";
        }
        //エディタ上
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Both the macOS and the Windows editor report the same code, "9".
            retValue = "9";
        }

        return retValue;
    }
}
