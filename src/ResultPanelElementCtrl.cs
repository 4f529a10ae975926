/*
 * One ingredient slot in the result panel. initialize starts an async load of the ingredient image
 * and sets the count text, and the load callback fits the image and sets _wasLoaded. enable and
 * disable show or hide the image and count; enable also plays the Ingredient animation when an
 * Animator is present.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class ResultPanelElementCtrl : MonoBehaviour
{
    [SerializeField] private Image m_Image;
    [SerializeField] private Text m_Count;

    private bool m_WasLoaded;

    public bool _wasLoaded
    {
        get { return m_WasLoaded; }
    }

    public bool _hasImage
    {
        // ResultPanelCtrl skips slots where this is false instead of waiting for them to load.
        get { return m_Image.sprite != null; }
    }

    public void initialize ( string iImageName, int iCount )
    {
        // Names without _L have it appended, so abc becomes abc_L; a name that already contains _L
        // anywhere is left as it is.
        if ( !iImageName.Contains ( "_L" ) )
        {
            iImageName += "_L";
        }

        // 食材画像
        m_Image.gameObject.AddComponent < LoadImageAsyncCtrl >().startLoad
        (
            Path.Combine ( ResourcePath.commonTexture._ingredientsRoot, iImageName ),
            true,
            ( image ) =>
            {
                ImageSizeFitter.Fit(image, 1500.0f, 135.0f);
                // ResultPanelCtrl waits on this flag before revealing the slot.
                m_WasLoaded = true;
            }
        );

        // 個数
        m_Count.text = string.Format ( "x{0:0}", iCount );
    }

    public void enable()
    {
        m_Image.enabled = true;
        m_Count.enabled = true;

        var animator = m_Image.GetComponent<Animator>();
        if ( animator != null )
        {
            animator.Play( "Ingredient" );
        }
    }

    public void disable()
    {
        m_Image.enabled = false;
        m_Count.enabled = false;
    }
}
