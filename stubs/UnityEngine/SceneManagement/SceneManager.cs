// Stand-in for Unity's engine API (UnityEngine.SceneManagement, AsyncOperation): scene loads and unloads
// take effect at the start of the next frame, in call order (see EngineHost).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.QueueLoad(sceneName, true); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Engine.QueueLoad(sceneName, mode == LoadSceneMode.Single);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Engine.QueueUnload(sceneName); }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool m_Done;

        public bool isDone { get { return m_Done; } }

        internal void Finish()
        {
            m_Done = true;
        }
    }
}
