/*
 * Abstract base for scene prefabs that AppSceneManager instantiates. It tracks a lifecycle state,
 * runs subclass hooks during initialize and terminate, starts background music after
 * initialization, and on Awake shows or hides the shared header and footer held by SceneCtrl.
 */
using UnityEngine;
using System.Collections;

using VALVINOR;
using VALVINOR.SoundManagement;


public abstract class SceneBase : MonoBehaviour
{
    [HideInInspector]public string _backScene = "Default";
    private SceneState m_State;
    private Transform  m_Transform;

    public bool _useHeader = true;
    public bool _useFooter = true;

    [HideInInspector]
    public bool              _useSceneLabel;
    [HideInInspector]
    public LocalizedString   _localizedSceneLabel;

    private FooterCtrl m_footerCtrl 
    { 
        get 
        { 
            return SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._footerCtrl; 
        } 
    } 




    #region virtual funcstions
    protected virtual IEnumerator onInitialize() { yield break; }
    
    protected virtual IEnumerator onTerminate() { yield break; }

    /// <summary>
    /// Default music is the shared default BGM; override to choose another.
    /// </summary>
    protected virtual void playBGM()
    {
        SingletonMonoBehaviour<SoundManager>.GetInstance().playBGM(ResourcePath.audio._bgm._default);
    }
    #endregion

    #region public funcstions
    /// <summary>
    /// By default a change is allowed only in the usual state.
    /// </summary>
    public virtual bool canChangeScene()
    {
        return isState(SceneState.USUALLY);
    }


    /// <summary>
    /// Caches the component's transform on first use.
    /// </summary>
    public Transform getTransform()
    {
        if( m_Transform == null )
        {
            m_Transform = transform;
        }

        return m_Transform;
    }

    public void changeState( SceneState iState )
    {
        m_State = iState;
    }

	public SceneState getState()
	{
		return m_State;
	}

	public bool isState( SceneState iState )
    {
        return m_State == iState;
    }

    /// <summary>
    /// State stays INITILIZE while the subclass hook runs, and becomes USUALLY only after it
    /// finishes and the music has started, so canChangeScene is false during setup.
    /// </summary>
    public IEnumerator initialize()
    {
        changeState( SceneState.INITILIZE );


        yield return onInitialize();

        playBGM();

        changeState( SceneState.USUALLY );
    }

    /// <summary>
    /// Runs the hook as a coroutine on this object and returns the state to USUALLY afterwards.
    /// </summary>
    public IEnumerator terminate()
    {
        changeState( SceneState.TERMINATE );

        yield return StartCoroutine(onTerminate());


        changeState( SceneState.USUALLY );
    }


    #endregion


    protected virtual void Awake()
    {
        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._headerCtrl.gameObject.SetActive(_useHeader);

        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._footerCtrl.gameObject.SetActive(_useFooter);

        // When the footer is turned off its banner ad is hidden as well.
        if (!_useFooter)
        {
            m_footerCtrl.hideBannerAd();
        }
    }

    protected virtual void Start()
    {

    }
}
