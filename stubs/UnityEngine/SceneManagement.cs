// Stand-in of the Unity engine (UnityEngine.SceneManagement), written for running the game without Unity.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string m_name;
        internal Scene(string name) { m_name = name ?? ""; }
        public string name => m_name ?? "";
    }

    /// <summary>Scenes are the builders registered with EngineHost.RegisterScene.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(EngineHost.s_activeScene);
        /// <summary>Called inside a frame it happens at the end of that frame; outside a frame at once.</summary>
        public static void LoadScene(string sceneName) => EngineHost.LoadScene(sceneName);
    }
}
