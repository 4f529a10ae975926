/*
 * Plays tutorial steps as a popup, with optional delays, an arrow pointing at a TutorialElement
 * and an image. A step comes either from TutorialDataCtrl by code or from the
 * playFreeTutorialAsync arguments, and both paths run the private playTutorialAsync. That
 * coroutine can wait for callPlay, lays out the popup, and waits until allowOK is set either by
 * the popup's OK button or by a clone of the target button. The clone is placed over
 * m_ClonesParent and carries the target's pointer triggers and click actions, so tapping it
 * performs the real action and also ends the step. saveCurrentTutorialCdAsync records progress
 * under the PlayerPrefs key "CurrentTutorialCd" and sends a log.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using VALVINOR;

public class TutorialCtrl : MonoBehaviour
{
    [SerializeField] GameObject m_Parent;
    [SerializeField] CommonDGPopupCtrl m_TutorialPopup;
    [SerializeField] RectTransform m_ArrowRect;
    [SerializeField] Image m_TutorialImage;
    [SerializeField] RectTransform m_ClonesParent;
    [SerializeField] MTutorialVEntityDataEdit m_TutorialDataList;

    /// <summary>
    /// Set true by a step whose wait_call is "1", and cleared by callPlay to let that step
    /// continue.
    /// </summary>
    bool m_IsWaitCall;

    [Header("Debugs")]
    [SerializeField] string m_DebugTutorialCd;
    [SerializeField, Button("saveDebugTutorialCd", "SaveDebugTutorialCd")] bool m_DebugSaveTutorialCd;
    void saveDebugTutorialCd()
    {
        // An empty code is ignored, so the stored progress is left unchanged.
        if (!string.IsNullOrEmpty(m_DebugTutorialCd))
        {
            PlayerPrefs.SetString("CurrentTutorialCd", m_DebugTutorialCd);
            PlayerPrefs.Save();
        }
    }

    public void setActive(bool iIsActive)
    {
        m_Parent.SetActive(iIsActive);
    }
    public bool isActive()
    {
        return m_Parent.activeSelf;
    }

    /// <summary>
    /// Has to be called after the step has started waiting, because a step that waits sets the flag
    /// to true when it starts and so discards an earlier call.
    /// </summary>
    public void callPlay()
    {
        m_IsWaitCall = false;
    }

    /// <summary>
    /// チュートリアルの初期化。
    /// </summary>
    public void initialize()
    {
        m_TutorialDataList.saveFromJsonsDebug();
    }

    /// <summary>
    /// チュートリアルを再生する非同期処理
    /// </summary>
    /// <returns>The tutorial async.</returns>
    /// <param name="iTutorialCd">チュートリアルコード</param>
    /// <param name="iOnFinished">チュートリアル終了後のコールバック</param>
    public IEnumerator playTutorialAsync(string iTutorialCd, UnityAction<string> iOnFinished)
    {
        setActive(true);

        // When no step matches, only a warning is logged, but the TT999 handling and the finish
        // callback still run.
        var tutorial = new TutorialDataCtrl().getTutorials().Where(arg => arg.tutorial_cd.Equals(iTutorialCd)).FirstOrDefault();

        if (tutorial == null)
        {
            Debug.LogWarning("Tutorial [" + iTutorialCd + "] is not found.");
        }
        else
        {
            yield return playTutorialAsync(tutorial);
        }

        //初回ガチャチュートリアル終了後ユーザ情報を更新する
        if (iTutorialCd.Equals("TT999"))
        {
            // The callback passed to loginAsync ignores its argument; the coroutine is only
            // awaited before the finish callback runs.
            yield return new UserDataCtrl().loginAsync(arg => { });
        }

        if (iOnFinished != null)
        {
            iOnFinished(iTutorialCd);
        }

        // m_Parent is hidden only after the finish callback has run.
        setActive(false);
    }

    /// <summary>
    /// チュートリアルを再生（自由形式）
    /// </summary>
    /// <returns>The free tutorial async.</returns>
    /// <param name="iTutorialCd">チュートリアルコード</param>
    /// <param name="iMessagePosition">メッセージ表示位置</param>
    /// <param name="iPagingType">ページ送りの種類</param>
    /// <param name="iUseImage">画像を使用するかどうか</param>
    /// <param name="iWaitCall">呼び出し待ちするかどうか</param>
    /// <param name="iStartDelay">開始からの遅延秒数</param>
    /// <param name="iEndDelay">終了後の遅延秒数</param>
    public IEnumerator playFreeTutorialAsync(string iTutorialCd, Vector2 iMessagePosition, float iMessageHeight, string iPagingType, bool iUseImage = false, bool iWaitCall = false, float iStartDelay = 0f, float iEndDelay = 0f)
    {
        // Builds a step in memory without a lookup. This overload never shows an arrow, and unlike
        // the coded overload it does not call setActive, so showing m_Parent is up to the caller.
        var tutorial = ScriptableObject.CreateInstance<MTutorialVEntity>();
        tutorial.tutorial_cd = iTutorialCd;
        tutorial.message_pos_x = iMessagePosition.x;
        tutorial.message_pos_y = iMessagePosition.y;
        tutorial.message_height = iMessageHeight;
        tutorial.paging_type = iPagingType;
        tutorial.enable_arrow = "0";
        tutorial.use_image = iUseImage ? "1" : "0";
        tutorial.wait_call = iWaitCall ? "1" : "0";
        tutorial.start_delay = iStartDelay;
        tutorial.end_delay = iEndDelay;

        // Returns the enumerator without running it, so the caller has to yield it or start it;
        // the entity itself is created at call time.
        return playTutorialAsync(tutorial);
    }

    /// <summary>
    /// チュートリアルを再生（自由形式・矢印表示あり）
    /// </summary>
    /// <returns>The free tutorial async.</returns>
    /// <param name="iTutorialCd">チュートリアルコード</param>
    /// <param name="iMessagePosition">メッセージ表示位置</param>
    /// <param name="iPagingType">ページ送りの種類</param>
    /// <param name="iArrowAngle">表示する矢印の角度</param>
    /// <param name="iArrowPosition">表示する矢印の座標</param>
    /// <param name="iUseImage">画像を使用するかどうか</param>
    /// <param name="iWaitCall">呼び出し待ちするかどうか</param>
    /// <param name="iStartDelay">開始からの遅延秒数</param>
    /// <param name="iEndDelay">終了後の遅延秒数</param>
    public IEnumerator playFreeTutorialAsync(string iTutorialCd,
                                             Vector2 iMessagePosition,
                                             float iMessageHeight,
                                             string iPagingType,
                                             float iArrowAngle,
                                             Vector2 iArrowPosition,
                                             bool iUseImage,
                                             bool iWaitCall,
                                             float iStartDelay,
                                             float iEndDelay)
    {
        var tutorial = ScriptableObject.CreateInstance<MTutorialVEntity>();
        tutorial.tutorial_cd = iTutorialCd;
        tutorial.message_pos_x = iMessagePosition.x;
        tutorial.message_pos_y = iMessagePosition.y;
        tutorial.message_height = iMessageHeight;
        tutorial.paging_type = iPagingType;
        tutorial.enable_arrow = "1";
        tutorial.arrow_angle = iArrowAngle;
        tutorial.arrow_pos_x = iArrowPosition.x;
        tutorial.arrow_pos_y = iArrowPosition.y;
        tutorial.use_image = iUseImage ? "1" : "0";
        tutorial.wait_call = iWaitCall ? "1" : "0";
        tutorial.start_delay = iStartDelay;
        tutorial.end_delay = iEndDelay;

        return playTutorialAsync(tutorial);
    }

    /// <summary>
    /// チュートリアルを再生のためのコルーチン
    /// </summary>
    /// <returns>The tutorial async.</returns>
    /// <param name="iTutorial">再生するチュートリアルの情報</param>
    private IEnumerator playTutorialAsync(MTutorialVEntity iTutorial)
    {
        // Both flags are captured by the lambdas below: allowOK ends the wait loop, and
        // clonePlaced records whether a clone button replaces the OK button.
        bool allowOK = false;
        bool clonePlaced = false;

        //見やすさのためにポップアップ表示内容から非表示にする
        m_TutorialPopup.gameObject.SetActive(false);
        m_ArrowRect.gameObject.SetActive(false);

        //呼び出し待ちの場合は待機
        if (iTutorial.wait_call.Equals("1"))
        {
            // Each call of yield return 0 below waits one frame while the flag is re-checked.
            m_IsWaitCall = true;
            while (m_IsWaitCall)
            {
                yield return 0;
            }
        }
        else
        {
            m_IsWaitCall = false;
        }

        //チュートリアルの設定を適用する
        yield return new WaitForSeconds(iTutorial.start_delay);

        m_TutorialPopup.m_panel.anchoredPosition = new Vector2(iTutorial.message_pos_x, iTutorial.message_pos_y);
        // The panel width offset is fixed and only its height follows the step data.
        m_TutorialPopup._panelSize = new Vector2(-120f, iTutorial.message_height);

        // メッセージの最大高さを算出
        var messageHeight = iTutorial.message_height - 90f;
        // Example: with message_height 600 and paging "1", the message gets 600 − 90 − 180 = 330;
        // with any other paging it gets 600 − 90 − 35 = 475.
        if (iTutorial.paging_type.Equals("1"))
        {
            // ページ移動の種類が「ポップアップの OK」の場合
            // OKボタンのサイズ＋スペースを差し引く
            messageHeight -= 180f;
        }
        else
        {
            // 下端余白を差し引く
            messageHeight -= 35f;
        }
        // With a 200-unit-high image, a further 210 is subtracted, so the 330 case becomes 120.
        if (iTutorial.use_image.Equals("1"))
        {
            // 画像追加分を差し引く
            messageHeight -= (m_TutorialImage.rectTransform.sizeDelta.y + 10f);
        }
        // A negative result, from a small message_height, is still assigned as it is.
        m_TutorialPopup._messageSize = new Vector2(-80f, messageHeight);


        //矢印
        if (iTutorial.enable_arrow.Equals("1"))
        {
            //矢印処理
            var target = UnityEngine.Object.FindObjectsOfType<TutorialElement>().Where(arg => arg._tutorialCd.Equals(iTutorial.tutorial_cd)).FirstOrDefault();
            if (target != null)
            {
                //矢印座標を調整して表示
                showArrowRect(target, new Vector2(iTutorial.arrow_pos_x, iTutorial.arrow_pos_y), iTutorial.arrow_angle);

                // 対象ボタン押下ページ移動の場合
                if (iTutorial.paging_type.Equals("2"))
                {
                    //対象のボタンを複製し、元のボタンのイベントをコピーして貼る
                    UnityAction<GameObject> iOnOK = (buttonObj) =>
                    {
                        m_ArrowRect.gameObject.SetActive(false);
                        m_TutorialPopup.close();
                        //押されたボタン除去
                        Destroy(buttonObj);
                        //終わり
                        allowOK = true;
                    };

                    // Only in paging "2" with a found target does the clone replace the OK button;
                    // a click on it hides the arrow, closes the popup, destroys the clone and ends
                    // the wait.
                    setupPopupButtonAction(target, iOnOK);
                    clonePlaced = true;
                }
            }
            // 何も見つからなかったら
            else
            {
                // With no target found, clonePlaced stays false, so the popup falls back to its OK
                // button even for paging "2".
                m_ArrowRect.gameObject.SetActive(false);
            }
        }
        else
        {
            m_ArrowRect.gameObject.SetActive(false);
        }

        //TUTORIAL画像付け
        if (iTutorial.use_image.Equals("1"))
        {
            m_TutorialImage.enabled = true;
            // The combined path is used as a format string with "Japanese" as its only argument,
            // so a {0} in it is replaced, and a stray brace would make string.Format throw.
            ResourceRequest request = Resources.LoadAsync<Sprite>(string.Format(
                                                                      Path.Combine(ResourcePath.tutorial._imagesRoot, iTutorial.tutorial_cd),
                                                                      "Japanese")

                                                                 );
            yield return request;
            m_TutorialImage.sprite = request.asset as Sprite;
        }
        else
        {
            m_TutorialImage.enabled = false;
        }

        //ポップアップのOKでページ移動の場合
        if (iTutorial.paging_type.Equals("1") || !clonePlaced)
        {
            // Paging "1", steps without an arrow, and steps whose target was not found all end
            // through the OK button.
            m_TutorialPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
            m_TutorialPopup.setOnOKEvent(() => { allowOK = true; });
        }
        //対象ボタン押下でページ移動の場合は、OKボタンを消す
        else
        {
            m_TutorialPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
        }

        //表示
        string message = StringData.getStringValue(iTutorial.tutorial_cd);
        m_TutorialPopup.setOKButtonText("OK", false);
        m_TutorialPopup.setMessage(message);
        m_TutorialPopup.gameObject.SetActive(true);
        m_TutorialPopup.open();

        // Polls once per frame until the OK handler or the clone click sets allowOK.
        while (!allowOK) { yield return 0; }

        //ガチャ完了チュートリアルか？
        if (new TutorialDataCtrl().getNextTutorialCd(iTutorial.tutorial_cd).Equals("TT171"))
        {
            // The log send is started without being awaited, and the coroutine goes on to the end
            // delay.
            PlayerPrefs.SetString("CurrentTutorialCd", "TT171");
            PlayerPrefs.Save();
            StartCoroutine(new TutorialDataCtrl().sendTutorialLogAsync("TT171"));
        }

        // After end_delay only the popup is hidden; m_Parent stays as it was.
        yield return new WaitForSeconds(iTutorial.end_delay);

        //終了したら非表示に戻す
        m_TutorialPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// 矢印を指定した対象にXY座標を合わせて表示する
    /// </summary>
    /// <param name="iTargetElement">Target element.</param>
    /// <param name="iRelativePosition">Relative position.</param>
    /// <param name="iAngle">Angle.</param>
    private void showArrowRect(TutorialElement iTargetElement, Vector2 iRelativePosition, float iAngle)
    {
        //矢印の親を保存(なくても動くかもだが安全のため)
        var arrowParent = m_ArrowRect.parent;

        m_ArrowRect.gameObject.SetActive(true);
        // Matches the target's world position first, so the offset below is measured from the
        // target's pivot.
        m_ArrowRect.position = iTargetElement._rectTransform.position;

        // The offset is in the parent's local units, so (0, 100) puts the arrow 100 units above
        // the target.
        m_ArrowRect.anchoredPosition += iRelativePosition;
        // Rotates the arrow about the screen-facing Z axis by iAngle degrees.
        m_ArrowRect.localEulerAngles = Vector3.forward * iAngle;

        m_ArrowRect.SetParent(arrowParent, false);
    }

    /// <summary>
    /// ターゲットエレメントのイベントを複数コピーし、クローンにつけてキャンバスに表示。
    /// </summary>
    /// <param name="targetElement">Target element.</param>
    /// <param name="iOnOK">I on ok.</param>
    private void setupPopupButtonAction(TutorialElement targetElement, UnityAction<GameObject> iOnOK)
    {
        // The clone is created before any event wiring, and everything below modifies the clone,
        // not the target.
        Button addedButton = duplicateTargetElementButton(targetElement);
        EventTrigger addedElementEvent = null;

        // The assignment inside the condition fetches the clone's EventTrigger, and the copying
        // runs only if the clone has one.
        if ((addedElementEvent = addedButton.GetComponent<EventTrigger>()) != null)
        {
            //ボタンクリックよりも前にキャンセルイベントを走らせるのでポインターダウンとアップは複製しておく
            EventTrigger targetEvent = targetElement.GetComponent<EventTrigger>();

            // The target's own Entry objects are appended, not copies, so the target and the clone
            // share those PointerDown and PointerUp entries.
            EventTrigger.Entry dupliciatedPointerAction = targetEvent.triggers.Where(arg => arg.eventID == EventTriggerType.PointerDown).FirstOrDefault();
            if (dupliciatedPointerAction != null)
            {
                addedElementEvent.triggers.Add(dupliciatedPointerAction);
            }

            dupliciatedPointerAction = targetEvent.triggers.Where(arg => arg.eventID == EventTriggerType.PointerUp).FirstOrDefault();
            if (dupliciatedPointerAction != null)
            {
                addedElementEvent.triggers.Add(dupliciatedPointerAction);
            }
        }

        //クリック時のアクションもコピーしておく
        Button b = targetElement.GetComponent<Button>();
        if (b != null)
        {
            // The clone gets its own event that forwards to the target's listeners, so the listener
            // below stays on the clone.
            addedButton.onClick = new Button.ButtonClickedEvent();
            // b.onClick is read at click time, so listeners added to the target later are also
            // run.
            addedButton.onClick.AddListener(() => b.onClick.Invoke());
        }

        // Added last, so the forwarded target action runs before iOnOK destroys the clone; when
        // the target has no Button, the clone's own copied listeners run instead.
        addedButton.onClick.AddListener(() =>
        {
            iOnOK(addedButton.gameObject);
        });
    }

    /// <summary>
    /// ターゲットエレメントを複製して指定領域に等倍で表示する
    /// </summary>
    /// <returns>The target element button.</returns>
    /// <param name="iTargetElement">Target element.</param>
    private Button duplicateTargetElementButton(TutorialElement iTargetElement)
    {
        //ターゲットの子も含めた領域を取得
        Bounds targetElementBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(iTargetElement._rectTransform);

        //ターゲット複製
        GameObject addObject = Instantiate(iTargetElement.gameObject);
        (addObject.transform as RectTransform).anchorMin = Vector2.one * 0.5f;
        (addObject.transform as RectTransform).anchorMax = Vector2.one * 0.5f;

        //クローン用の親に重ねて表示
        addObject.transform.SetParent(m_ClonesParent, false);
        // The world position is copied after parenting, so the clone sits exactly over the target
        // on screen.
        addObject.transform.position = iTargetElement.transform.position;

        //サイズはターゲットに等倍で
        (addObject.transform as RectTransform).sizeDelta = targetElementBounds.size;

        //ボタンがなければ追加
        var ret = addObject.GetComponent<Button>();
        // An element with no Button gets one added, so its onClick carries only the listeners
        // added in setupPopupButtonAction.
        if (ret == null)
        {
            ret = addObject.AddComponent<Button>();
        }

        return ret;
    }

    /// <summary>
    /// チュートリアルの現在位置をPlayerPrefに保存する。
    /// </summary>
    /// <returns>The current tutorial cd async.</returns>
    /// <param name="iTutorialCd">Tutorial cd.</param>
    public IEnumerator saveCurrentTutorialCdAsync(string iTutorialCd)
    {
        //送信順番が重要なので、TT206へ書き換え。
        if (iTutorialCd.Equals("TT204") ||
            iTutorialCd.Equals("TT205") ||
            iTutorialCd.Equals("TT207") ||
            iTutorialCd.Equals("TT208"))
        {
            // For example, TT207 is stored and logged as TT206.
            iTutorialCd = "TT206";
        }
        //送信順番が重要なので、TT210へ書き換え。
        if (iTutorialCd.Equals("TT209") ||
            iTutorialCd.Equals("TT211") ||
            iTutorialCd.Equals("TT212")
           )
        {
            // The remapping is done before the PlayerPrefs write, so only TT206 or TT210 is ever
            // stored for these codes.
            iTutorialCd = "TT210";
        }

        PlayerPrefs.SetString("CurrentTutorialCd", iTutorialCd);
        PlayerPrefs.Save();

        // The step is looked up using the remapped code.
        MTutorialVEntity tutorial = new TutorialDataCtrl().getTutorial(iTutorialCd);

        // The non-waiting send is started on AppCtrl, so it does not depend on this controller
        // staying active; only steps with action_type "9" are awaited here.
        if (!tutorial.action_type.Equals("9"))
        {
            //ログ送信をコールしたら結果が出るまで待たない
            AppCtrl.GetInstance().StartCoroutine(new TutorialDataCtrl().sendTutorialLogAsync(iTutorialCd));
        }
        else
        {
            //最後のログは送信が終わるまで待ってから次へ進む
            yield return new TutorialDataCtrl().sendTutorialLogAsync(iTutorialCd);
        }
    }
}

/// <summary>
/// チュートリアル用ユーザビリティにかかわるエレメント
/// </summary>
public class TutorialElement : MonoBehaviour
{
    /// <summary>
    /// Matched against a step's code to decide where the arrow and the clone go.
    /// </summary>
    public string _tutorialCd;

    public RectTransform _rectTransform
    {
        // The as cast gives null when the object's transform is not a RectTransform.
        get { return transform as RectTransform; }
    }
}
