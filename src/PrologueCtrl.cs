/*
 * Runs a looping prologue slideshow of images. call waits m_LoadAnimTime seconds and then starts
 * fadePlay, which fades out and deactivates the current image, advances m_Counter, and either
 * fades in the next image and schedules another call or, after the fourth image, notifies
 * onPrologueFinish and calls reStart. m_Counter is the index shared by fadePlay and both fade
 * tweens, and reStart resets it to zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PrologueCtrl : MonoBehaviour
{
    [SerializeField]
    Image[] m_PrologueObjects;

    public UnityEngine.Events.UnityAction<bool> onPrologueFinish;

    Color defaultColor = new Color(1f, 1f, 1f, 1f);
    Color transparentColor = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// All times are in seconds; with the defaults each image stays 5 s, fades out over 0.2 s, and
    /// the next image appears 0.3 s after the fade-out starts.
    /// </summary>
    public float m_LoadAnimTime = 5f;
    public float m_FadeOutTime = 0.2f;
    public float m_FadeInTime = 0.2f;
    public float m_WaitTime = 0.3f;

    int m_Counter;
    Coroutine m_CountTimeCoroutine;

    void Start()
    {
        StartCoroutine(call(m_LoadAnimTime));
    }

    IEnumerator call(float iTime)
    {
        yield return new WaitForSeconds(iTime);

        StartCoroutine(fadePlay());
    }

    IEnumerator fadePlay()
    {
        alfaOut();
        yield return new WaitForSeconds(m_WaitTime);

        // The image is deactivated only after m_WaitTime, so the fade-out tween runs first on the
        // still-active image.
        m_PrologueObjects[m_Counter].gameObject.SetActive(false);

        m_Counter++;
        // The cycle length is fixed at four, so m_PrologueObjects needs at least four entries
        // (indexes 0 to 3) whatever its actual length.
        if (m_Counter != 4)
        {
            alfaIn();

            m_CountTimeCoroutine = StartCoroutine(call(m_LoadAnimTime));
        }
        else
        {
            if (onPrologueFinish != null)
            {
                onPrologueFinish(true);
                // The listener is cleared after it fires, so it is notified only the first time
                // the sequence completes, not on later loops.
                onPrologueFinish = null;
            }
            reStart();
        }
    }

    /// <summary>
    /// 徐々に画像が消えるアルファエフェクト
    /// </summary>
    void alfaOut()
    {
        LeanTween.value(gameObject, defaultColor, transparentColor, m_FadeOutTime)
        .setOnUpdate((Color val) =>
        {
            // The lambda reads m_Counter on every update, not when the tween starts, so it colors
            // whichever image the counter indexes at that moment; the counter only advances after
            // m_WaitTime, which with the defaults is later than the 0.2 s fade.
            m_PrologueObjects[m_Counter].color = val;
        });
    }

    /// <summary>
    /// 徐々に画像が現れるアルファエフェクト
    /// </summary>
    void alfaIn()
    {
        LeanTween.value(gameObject, transparentColor, defaultColor, m_FadeInTime)
        .setOnUpdate((Color val) =>
        {
            m_PrologueObjects[m_Counter].color = val;
        });
    }

    /// <summary>
    /// プロローグ再スタート
    /// </summary>
    public void reStart()
    {
        // Reactivates every image, since fadePlay deactivates each one after fading it, and makes
        // them transparent so alfaIn can fade in image 0.
        foreach (var gameObjects in m_PrologueObjects)
        {
            gameObjects.gameObject.SetActive(true);
            gameObjects.color = transparentColor;
        }

        // Stops only the call coroutine last recorded by fadePlay before a new cycle is started.
        if (m_CountTimeCoroutine != null)
        {
            StopCoroutine(m_CountTimeCoroutine);
        }

        m_Counter = 0;
        alfaIn();
        StartCoroutine(call(m_LoadAnimTime));
    }

    /// <summary>
    /// テスト用
    /// </summary>
    public void testReStart()
    {
        // Unlike reStart, it leaves the active state of each image unchanged, so images already
        // deactivated by fadePlay stay hidden.
        foreach (var gameObjects in m_PrologueObjects)
        {
            gameObjects.color = transparentColor;
        }

        if (m_CountTimeCoroutine != null)
        {
            StopCoroutine(m_CountTimeCoroutine);
        }

        m_Counter = 0;
        alfaIn();
        StartCoroutine(call(m_LoadAnimTime));
    }

    void OnDisable()
    {
        // Stops only the stored call coroutine; other coroutines started by this component are not
        // stored.
        if (m_CountTimeCoroutine != null) 
        {
            StopCoroutine(m_CountTimeCoroutine);
        }
    }
}
