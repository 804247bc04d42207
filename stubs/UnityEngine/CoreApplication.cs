// Stand-in for the Unity engine's Application (platform, LoadLevelAsync without scenes, Quit) and SceneManagement.
namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isQuitting { get; internal set; }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            PlayerLoop.loads.Add(op);
            return op;
        }

        /// <summary>
        /// Unity's Quit ends the player; this stub only sets isQuitting and flushes PlayerPrefs.
        /// </summary>
        public static void Quit()
        {
            isQuitting = true;
            PlayerPrefs.Flush();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneUtility { }
}
