/*
 * Fades the color of this object's Image over a set number of frames, one step per frame, and can
 * run a callback once when the fade ends. The startFade overloads fill in defaults (the current
 * color as the start, no callback) and run fadeAsync as a coroutine. Awake must already have
 * cached the Image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIFadePanelCtrl : MonoBehaviour
{
    // Fields    ----------------------------------------------------------------

    private Image m_Image;

    /// <summary>
    /// Only one callback is held, so a second startFade before the first fade ends replaces it.
    /// </summary>
    private UnityAction m_OnCompleteAction;

    // Methods    -------------------------------------------------------------------

    //================================================
    // publc
    //================================================

    public void startFade( Color iTo, int iFrame ) {
        startFade( m_Image.color, iTo, iFrame );
    }
    public void startFade( Color iFrom, Color iTo, int iFrame ) {
        startFade( iFrom, iTo, iFrame, null );
    }
    public void startFade( Color iFrom, Color iTo, int iFrame, UnityAction iOnComplete ) {
        m_OnCompleteAction = iOnComplete;
        StartCoroutine( fadeAsync( iFrom, iTo, iFrame ) );
    }

    public IEnumerator fadeAsync( Color iFrom, Color iTo, int iFrame ) {

        m_Image.color = iFrom;

        for( int i = 0; i < iFrame; i++ )
        {
            // Linear step: with iFrame 4 the colors for i = 0 to 3 are from, 25%, 50% and 75% of
            // the way, and the exact target is set after the loop. With iFrame 0 or less the loop
            // never runs, so the color jumps straight to iTo.
            m_Image.color = iFrom + ( iTo - iFrom ) / (float)iFrame * i;
            yield return 0;
        }
        m_Image.color = iTo;
        if( m_OnCompleteAction != null )
        {
            m_OnCompleteAction();
            // Cleared after the call so the same callback cannot fire a second time.
            m_OnCompleteAction = null;
        }
    }


    //================================================
    // private
    //================================================

    private void Awake() {
       
        m_Image = GetComponent<Image>();
    }
}
