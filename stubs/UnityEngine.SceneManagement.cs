// Stand-in for Unity's UnityEngine.SceneManagement: scenes by name or build index; a load takes
// effect at the end of the frame, when the old scene's objects are destroyed and the new scene is
// composed by the host (the part a scene file plays in Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The scenes in build order, and what composes each of them.</summary>
        public static List<KeyValuePair<string, Action>> buildScenes = new List<KeyValuePair<string, Action>>();
        static Scene active = new Scene { buildIndex = -1 };
        static int pending = -1;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(buildScenes.FindIndex(s => s.Key == sceneName));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= buildScenes.Count)
                throw new ArgumentException("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
            pending = sceneBuildIndex;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        /// <summary>Carries out a pending load; the engine calls it at the end of each frame.</summary>
        internal static void FinishLoad()
        {
            if (pending < 0) return;
            int index = pending;
            pending = -1;
            Engine.Unload();
            active = new Scene { name = buildScenes[index].Key, buildIndex = index };
            Engine.Compose(buildScenes[index].Value);
        }
    }
}
