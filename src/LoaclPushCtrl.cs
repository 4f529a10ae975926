/*
 * Schedules device notifications through a static Java class on Android. It tracks two countdowns,
 * one for soy sauce (AP) to recover fully and one for a treasure chest to unlock, and on pause it
 * registers their notices plus two fixed reminders. pushSetAsync rebuilds this state at start and
 * on every resume: it waits for scene setup, asks the server for the current AP and time, and
 * reloads the chest data. Each countdown ends in a flag, m_APPushFlag or m_TCPushFlag, where false
 * means a notice is due. Resuming cancels every registered slot first, so notices do not pile up
 * across pause and resume cycles.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VALVINOR;

public class LoaclPushCtrl : TimeCtrl
{
    private static LoaclPushCtrl sInstance;

    /// <summary>
    /// Set from TreasureChestDataCtrl.Instance in checkTreasure and read by loadTreasureStatus and
    /// setCount, so checkTreasure must run before either of them.
    /// </summary>
    private TreasureChestDataCtrl m_TreasureChestDataCtrl;

    #region デフォルト値
    /// <summary>
    /// Handle to the Java notification class, null until Start binds it; every native call in this
    /// class is skipped while it is null.
    /// </summary>
    private AndroidJavaObject ajo;

    /// <summary>
    /// 言語
    /// </summary>
    private const string LANG = "Japanese";

    /// <summary>
    /// しょう油全快通知
    /// </summary>
    private const string SOY_SAUCE = "しょう油が全回復したよ！ステージをプレイしよう♪";

    /// <summary>
    /// 宝箱解除通知
    /// </summary>
    private const string TREASURE_CHEST = "の宝箱がオープンできるよ！アイテムを受けとろう♪";

    /// <summary>
    /// 未ログイン30分経過通知
    /// </summary>
    private const string PLEASE_LOGIN = "ぐでたまと一緒にステージをプレイしよう♪";

    /// <summary>
    /// 24時間通知
    /// </summary>
    private const int AFTER_TWENTY_FOUR_HOURS = 86400;

    /// <summary>
    /// 一週間通知
    /// </summary>
    private const int AFTER_ONE_WEEK = 604800;
    #endregion

    // しょう油のカウント
    private Coroutine m_CountTimeCoroutineAP = null;

    // 宝箱のカウント
    private Coroutine m_CountTimeCoroutineTC = null;

    // しょう油通知の有無
    private bool m_APPushFlag = true;

    // 宝箱通知の有無
    private bool m_TCPushFlag = true;

    // 宝箱の名前
    private string m_TreasureBoxName;

    /// <summary>
    /// Creates an instance lazily when none exists; Start then replaces it with the component in
    /// the scene, so callers after Start get that component.
    /// </summary>
    public static LoaclPushCtrl Instance
    {
        get
        {
            if (LoaclPushCtrl.sInstance == null)
            {
                LoaclPushCtrl.sInstance = new LoaclPushCtrl();
            }

            return LoaclPushCtrl.sInstance;
        }
    }

    /// <summary>
    /// Registers this component as the shared instance, binds the Java class and starts the first
    /// state rebuild, in that order.
    /// </summary>
    private void Start()
    {
        sInstance = this;

        // JavaClassのインスタンスを取得
        ajo = new AndroidJavaClass("dev.rue.co.jp.notify.LocalPush");

        StartCoroutine(pushSetAsync());
    }

    /// <summary>
    /// ローカルプッシュ設定の画面を開く
    /// </summary>
    public void openLocalPushSettings()
    {
        if (ajo != null)
        {
            ajo.CallStatic("openNotificationConfiguration");
        }
    }

    /// <summary>
    /// ローカルプッシュの許可状態を確認する
    /// </summary>
    /// <returns>true:許可 false:拒否</returns>
    public bool getLocalPushPermission()
    {
        // Defaults to false, so this reports no permission while the Java class is not bound.
        bool flag = false;

        if (ajo != null)
        {
            flag = ajo.CallStatic<bool>("getNotificationConfiguration");
        }

        return flag;
    }

    /// <summary>
    /// ローカルプッシュの設定
    /// </summary>
    /// <returns></returns>
    private IEnumerator pushSetAsync()
    {
        // Waits for SceneCtrl to report initialization, since setCountPushAP starts its server
        // request as a coroutine on SceneCtrl.
        yield return new WaitUntil(() => SceneCtrl.Instance._wasInitialized);

        // With no stored user nothing is rebuilt and both flags keep their values; they start as
        // true, so only the two reminders would be registered on pause.
        if (new UserDataCtrl().getUser() != null)
        {
            setCountPushAP(new UserDataCtrl().getUser());

            checkTreasure(new UserDataCtrl().getUser());
        }
    }

    /// <summary>
    /// しょう油通知の初期化
    /// </summary>
    /// <param name="iUserData"></param>
    public void setCountPushAP(TUserVEntity iUserData)
    {
        // サーバー時刻と、ユーザー情報を取得
        SceneCtrl.Instance.StartCoroutine(new UserDataCtrl().getServerTimeAsync(iUserData.user_id, iUserData.ap, LANG, countPushAP));
    }

    /// <summary>
    /// しょう油プッシュの設定
    /// </summary>
    /// <param name="iUserId">ユーザーID</param>
    /// <param name="iAP">AP</param>
    /// <param name="iSeverTime">サーバー時刻</param>
    private void countPushAP(int iUserId, int iAP, string iSeverTime)
    {
        // Callback from getServerTimeAsync with the user id, current AP and server time. Any
        // earlier recovery countdown is stopped first so only one runs. Below 5 AP, returnMinutes
        // gives the remaining time: zero or more starts a new countdown and clears m_APPushFlag so
        // a recovery notice is registered on pause, while a negative value or an AP of 5 or more
        // sets the flag and no notice is registered.
        int mRemainingTime = 0;

        if (m_CountTimeCoroutineAP != null)
        {
            // ストップウォッチをストップさせる
            StopCoroutine(m_CountTimeCoroutineAP);
        }

        if (iAP < 5)
        {
            mRemainingTime = returnMinutes(iAP, iSeverTime);

            if (mRemainingTime >= 0)
            {
                m_APPushFlag = false;
                m_CountTimeCoroutineAP = StartCoroutine(timeAPPushCount(mRemainingTime, recoveryFinishAP));
            }
            else
            {
                m_APPushFlag = true;
            }
        }
        else
        {
            m_APPushFlag = true;
        }
    }

    /// <summary>
    /// しょう油回復カウントの終了
    /// </summary>
    private void recoveryFinishAP(bool flag)
    {
        // Passed to the countdown coroutine as its finish callback; it stops that coroutine and
        // stores the flag it reports, which decides whether the recovery notice is still
        // registered on pause.
        StopCoroutine(m_CountTimeCoroutineAP);
        m_APPushFlag = flag;
    }

    /// <summary>
    /// 宝箱通知の初期化
    /// </summary>
    /// <param name="iUserData">TUserVEntity</param>
    public void checkTreasure(TUserVEntity iUserData)
    {
        m_TreasureChestDataCtrl = TreasureChestDataCtrl.Instance;

        StartCoroutine(loadTreasureStatus(iUserData));
    }

    /// <summary>
    /// 宝箱のステータスをロード
    /// </summary>
    /// <param name="iUserData">ユーザー情報</param>
    /// <returns>loader</returns>
    private IEnumerator loadTreasureStatus(TUserVEntity iUserData)
    {
        // Waits for the chest list to reload before checking for a chest being unlocked; if there
        // is none, any running chest countdown is stopped and no chest notice is registered.
        yield return m_TreasureChestDataCtrl.loadAsync(iUserData.user_id, LANG, false, null);

        // 解除中の宝箱の有無
        if (m_TreasureChestDataCtrl.getTreasureWhileReleasing())
        {
            setCount();
        }
        else
        {
            if (m_CountTimeCoroutineTC != null)
            {
                StopCoroutine(m_CountTimeCoroutineTC);
            }

            m_TCPushFlag = true;
        }
    }

    /// <summary>
    /// 宝箱通知のセット
    /// </summary>
    public void setCount()
    {
        List<TUserTreasureBoxList> _list = m_TreasureChestDataCtrl.getTreasureBoxList();

        // Keeps only boxes whose unlock_state_type is "2" and projects the three fields setTimer
        // needs; the query runs lazily when the foreach below reads it.
        var waitingBoxes = _list
            .Where(box => box.unlock_state_type == "2")
            .Select(box => new { LockTime = box.lock_time, OpenStartAt = box.open_start_at, Name = box.treasure_box_name });

        if (waitingBoxes != null)
        {
            // setTimer stops the previous chest countdown on every call, so when several boxes
            // match, the last one in list order decides whether a countdown runs and for how long.
            foreach (var p in waitingBoxes)
            {
                setTimer(p.LockTime, p.OpenStartAt, p.Name);
            }
        }
        else
        {
            StopCoroutine(m_CountTimeCoroutineTC);
            m_TCPushFlag = true;
        }
    }

    /// <summary>
    /// カウントの設定
    /// </summary>
    /// <param name="iLockTime">時間</param>
    /// <param name="iOpenStartAt">解放開始日時</param>
    /// <param name="iTreasureBoxName">宝箱名</param>
    private void setTimer(int iLockTime, string iOpenStartAt, string iTreasureBoxName)
    {
        if (m_CountTimeCoroutineTC != null)
        {
            StopCoroutine(m_CountTimeCoroutineTC);
        }

        int mRemainingTime = 0;

        // Elapsed unlock time is measured against the device clock (DateTime.Now), and
        // open_start_at is parsed with the current culture; a string it cannot parse throws
        // FormatException.
        DateTime mOpenStartAt = DateTime.Parse(iOpenStartAt);
        DateTime mSeverTime = DateTime.Now;
        TimeSpan mTimeSpan = mSeverTime - mOpenStartAt;

        // Whole elapsed minutes; 1 h 10 min 20 s gives 70.
        mRemainingTime = mTimeSpan.Days * 24 * 60 + mTimeSpan.Hours * 60 + mTimeSpan.Minutes;

        // 残り時間（分）
        int mCountDownTime = iLockTime - mRemainingTime;

        // 残り時間（秒）に変換
        mCountDownTime = mCountDownTime * 60 - mTimeSpan.Seconds;

        // Example: lock_time 180 minutes with 1 h 10 min 20 s elapsed gives 180 − 70 = 110
        // minutes, then 110 × 60 − 20 = 6580 seconds. Zero or less means the box can already be
        // opened, so no chest notice is registered.
        if (mCountDownTime <= 0)
        {
            m_TCPushFlag = true;
            return;
        }
        else
        {
            setTreasureBoxName(iTreasureBoxName);
            m_TCPushFlag = false;
            // The box name is stored for the notice text before the countdown starts; the finish
            // callback later stores the flag the countdown reports.
            m_CountTimeCoroutineTC = StartCoroutine(timeTCPushCount(mCountDownTime, countUntilCancellationFinish));
        }
    }

    /// <summary>
    /// 宝箱名を変換する
    /// </summary>
    /// <param name="iTreasureBoxName">宝箱名</param>
    private void setTreasureBoxName(string iTreasureBoxName)
    {
        // Takes three characters from index 2, so a name like 宝箱（銀） yields （銀） and stores 銀 as the
        // notice prefix. A name shorter than five characters throws ArgumentOutOfRangeException,
        // and any other suffix leaves the previous name in place.
        switch (iTreasureBoxName.Substring(2, 3))
        {
            case "（銅）":
                m_TreasureBoxName = "銅";
                break;
            case "（銀）":
                m_TreasureBoxName = "銀";
                break;
            case "（金）":
                m_TreasureBoxName = "金";
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// カウントを終え、フラグを立てる
    /// </summary>
    private void countUntilCancellationFinish(bool iFlag)
    {
        StopCoroutine(m_CountTimeCoroutineTC);
        m_TCPushFlag = iFlag;
    }
    
    /// <summary>
    /// ローカルプッシュの登録
    /// </summary>
    /// <param name="iIndex">登録番号</param>
    /// <param name="iPushTime">プッシュ通知までの時間（秒）</param>
    /// <param name="iMassege">メッセージ</param>
    public void SetLocalPush(int iIndex, int iPushTime, string iMassege)
    {
        Debug.Log("SetLocalPush");

        if (ajo != null)
        {
            // Passes the slot index, the delay in seconds and the message, with empty strings for
            // the other three text arguments; the returned string is ignored.
            ajo.CallStatic<string>(
                "setLocalPush",
                iIndex,
                iPushTime,
                string.Empty,
                iMassege,
                string.Empty,
                string.Empty
            );
        }

        Debug.Log("SetLocalPush_Finish");
    }

    /// <summary>
    /// ローカルプッシュのキャンセル
    /// </summary>
    public void AllCancelLocalPush()
    {
        // Slots 1 to 4 cover the most notices OnApplicationPause can register: recovery, chest, 24
        // hours and one week.
        int[] iIndexs = new int[] 
        {
            1, 2, 3, 4
        };

        if (ajo != null)
        {
            ajo.CallStatic<string>("allCancelLocalPush", iIndexs);
        }
    }

    /// <summary>
    /// Unity passes true when the app goes into the background. Notices then take consecutive slots
    /// from 1: with both countdowns running they are 1 recovery, 2 chest, 3 one day and 4 one week,
    /// and with neither running the two reminders use slots 1 and 2.
    /// </summary>
    private void OnApplicationPause(bool iFocus)
    {
        if (iFocus)
        {
            int mIndex = 1;

            // しょう油回復
            if (!m_APPushFlag)
            {
                SetLocalPush(mIndex, m_PushAPRemainingTime, SOY_SAUCE);
                mIndex++;
            }

            // 宝箱解除終了時刻
            if (!m_TCPushFlag)
            {
                SetLocalPush(mIndex, m_PushTCRemainingTime, m_TreasureBoxName + TREASURE_CHEST);
                mIndex++;
            }

            // 24時間通知
            SetLocalPush(mIndex, AFTER_TWENTY_FOUR_HOURS, PLEASE_LOGIN);
            mIndex++;

            // 一週間通知
            SetLocalPush(mIndex, AFTER_ONE_WEEK, PLEASE_LOGIN);
        }
        else
        {
            // On resume every slot is cancelled and state is reloaded from the server, so the next
            // pause registers notices from fresh data.
            AllCancelLocalPush();
            StartCoroutine(pushSetAsync());
        }
    }
}
