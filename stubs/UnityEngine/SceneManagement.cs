// Stand-in for UnityEngine.SceneManagement: one active scene with a name. LoadScene destroys the
// root objects not kept by DontDestroyOnLoad and instantiates the Resources GameObject
// "Scenes/<name>" if there is one (named <name>); asked for during a frame, it happens at the end
// of that frame, as Unity loads at the next frame; asked for between frames, at once.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;
        public string name { get { return m_Name ?? ""; } }
    }

    public static class SceneManager
    {
        static string s_Active = "";
        static string s_Pending;

        public static Scene GetActiveScene() { return new Scene { m_Name = s_Active }; }

        public static void LoadScene(string sceneName)
        {
            if (EngineLoop.inFrame) s_Pending = sceneName;
            else Load(sceneName);
        }

        internal static void LoadPending()
        {
            var n = s_Pending;
            s_Pending = null;
            if (n != null) Load(n);
        }

        static void Load(string sceneName)
        {
            foreach (var go in GameObject.s_All.ToArray())
                if (!go.destroyed && go.transform.m_Parent == null && !go.dontDestroyOnLoad) Object.DestroyNow(go);
            s_Active = sceneName;
            var template = Resources.Load<GameObject>("Scenes/" + sceneName);
            if (template != null) Object.Instantiate(template).name = sceneName;
        }

        internal static void Reset() { s_Active = ""; s_Pending = null; }
    }
}
