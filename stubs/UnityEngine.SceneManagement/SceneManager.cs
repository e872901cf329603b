// Stands in for UnityEngine.SceneManagement.SceneManager: scenes are host set-ups registered by name; LoadScene runs one at the start of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static string s_pending;

        /// <summary>The last loaded scene's name.</summary>
        public static string ActiveScene { get; private set; }

        /// <summary>Host side: the set-up that builds the named scene's objects.</summary>
        public static void Register(string name, Action setup) => s_scenes[name] = setup;

        public static void LoadScene(string sceneName)
        {
            if (!s_scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            s_pending = sceneName;
        }

        internal static void ClearPending() { s_pending = null; }

        internal static void ProcessPending()
        {
            if (s_pending == null) return;
            string name = s_pending;
            s_pending = null;
            EngineHost.UnloadScene();
            ActiveScene = name;
            EngineHost.RunSetup(s_scenes[name]);
        }
    }
}
