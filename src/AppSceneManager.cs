/*
 * Drives switching between scenes that are prefabs under Resources/Scenes, instantiated into one
 * running Unity scene. changeScene starts a coroutine that lets interrupt handlers remap the
 * target index, raises the started event, terminates and destroys the current SceneBase, loads and
 * instantiates the next prefab, runs its initialize coroutine and raises the finished event.
 * Indexes and names are resolved through the BuildScenes asset. Listeners subscribe through the
 * add/remove pairs rather than the private events.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using VALVINOR;

public class AppSceneManager : SingletonMonoBehaviour<AppSceneManager>
{
    public static AppSceneManager Instance { get { return GetInstance(); } }
    public delegate void OnSceneChange( SceneBase scene );
    public delegate int InterruptChangeScene( int scene );

    bool  m_Loading;
    SceneBase m_CurrentScene;
    int   m_CurrSceneIdx;
    int   m_PrevSceneIdx;
    bool  m_IsFirstLoad;

    event OnSceneChange  onChangeSceneStarted;
    event OnSceneChange  onChangeSceneFinished;
    event OnSceneChange  onSceneInstantiated;
    event InterruptChangeScene interruptChangeScene;

    #region app functions
    protected override void initialize()
    {
        m_IsFirstLoad = true;
    }
    
    /// <summary>
    /// Seeding the event with an empty handler keeps it non-null once anything has subscribed, even
    /// after every added action is removed.
    /// </summary>
    public void addOnChangeSceneStarted( OnSceneChange action )
    {
        if( null == onChangeSceneStarted )
        {
            onChangeSceneStarted = (SceneBase scene) => {};
        }

        onChangeSceneStarted += action;
    }
    
    public void removeOnChangeSceneStarted( OnSceneChange action )
    {
        if( null != onChangeSceneStarted )
        {
            onChangeSceneStarted -= action;
        }
    }

    public void addOnChangeSceneFinished( OnSceneChange action )
    {
        if( null == onChangeSceneFinished )
        {
            onChangeSceneFinished = (SceneBase scene) => {};
        }
       
        onChangeSceneFinished += action;
    }

    public void removeOnChangeSceneFinished( OnSceneChange action )
    {
        if( null != onChangeSceneFinished )
        {
            onChangeSceneFinished -= action;
        }
    }

    public void addOnSceneInstantiated( OnSceneChange action )
    {
        if( null == onSceneInstantiated )
        {
            onSceneInstantiated = (SceneBase scene) => {};
        }
        
        onSceneInstantiated += action;
    }

    public void removeOnSceneInstantiated( OnSceneChange action )
    {
        if( null != onSceneInstantiated )
        {
            onSceneInstantiated -= action;
        }
    }

    /// <summary>
    /// All handlers receive the original index and, as with any multicast delegate that returns a
    /// value, only the last one's result is used: with handlers returning 5 then 7 for scene 3, the
    /// target becomes 7.
    /// </summary>
    public void addInterruptChangeScene( InterruptChangeScene action )
    {
        if( null == interruptChangeScene )
        {
            interruptChangeScene = (int scene) => scene;
        }
        
        interruptChangeScene += action;
    }

    public void removeInterruptChangeScene( InterruptChangeScene action )
    {
        if( null != interruptChangeScene )
        {
            interruptChangeScene -= action;
        }
    }
    #endregion

    
    #region getter
    public int getCurrentScene()
    {
        return m_CurrSceneIdx;
    }
    
    public int getPreviousScene()
    {
        return m_PrevSceneIdx;
    }



    /// <summary>
    /// Searches live objects for a SceneBase rather than returning the tracked current scene, so it
    /// may return null or any one of several instances.
    /// </summary>
    public SceneBase getCurrentSceneBase()
    {
        return GameObject.FindObjectOfType<SceneBase>();
    }

    public Transform getCurrentSceneTransform()
    {
        SceneBase scene = getCurrentSceneBase();
        return scene ? scene.getTransform() : null;
    }
    #endregion


    #region change scene
    /// <summary>
    /// Before any scene is tracked, iScene is ignored and the index is looked up from the active
    /// Unity scene's name instead.
    /// </summary>
    public void changeScene( int iScene )
    {
        if (m_CurrentScene == null)
        {
            sceneStart();
        }
        else
        {
            StartCoroutine(loadSceneAsync( iScene ));
        }
    }
     

    void sceneStart()
    {
        int sceneIdx = BuildScenes.instance.getBuildScene(SceneManager.GetActiveScene().name)._index;

        StartCoroutine( loadSceneAsync( sceneIdx ) );
    }

    IEnumerator loadSceneAsync( int iNextScene )
    {
        if (interruptChangeScene != null)
            iNextScene = interruptChangeScene(iNextScene);

        if (onChangeSceneStarted != null)
            onChangeSceneStarted(m_CurrentScene);

        // The old scene is terminated and destroyed before the next is loaded; then garbage
        // collection and asset unloading free what it held.
        if (m_CurrentScene != null && !m_IsFirstLoad)
        {
            yield return StartCoroutine(m_CurrentScene.terminate());
            Destroy(m_CurrentScene.gameObject);
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
        }

        yield return waitSceneInitlizeAsync(iNextScene);

        if (onChangeSceneFinished != null)
            onChangeSceneFinished(m_CurrentScene);
    }

    IEnumerator waitSceneInitlizeAsync( int iNextScene )
    {
        if( m_IsFirstLoad )
        {            
            m_CurrentScene = getCurrentSceneBase();
            m_IsFirstLoad = false;
        }

        // Loads the prefab by its registered name, instantiates it and fires the instantiated
        // event before renaming it and making it current.
        if (!m_IsFirstLoad || (m_CurrentScene == null))
        {
            string iNextSceneName = BuildScenes.instance.getBuildScene(iNextScene)._name;

            ResourceRequest request = Resources.LoadAsync<GameObject>("Scenes/" + iNextSceneName);

            yield return request;

            SceneBase nextScene = Instantiate((GameObject)request.asset).GetComponent<SceneBase>();

            if (onSceneInstantiated != null)
                onSceneInstantiated(nextScene);

            nextScene.name = iNextSceneName;

            m_CurrentScene = nextScene;
        }

        // The previous index is taken before the current one is overwritten.
        m_PrevSceneIdx = m_CurrSceneIdx;
        m_CurrSceneIdx = iNextScene;

        yield return m_CurrentScene.initialize();
    }
    #endregion


}
