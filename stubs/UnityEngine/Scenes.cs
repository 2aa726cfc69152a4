// Stand-in for Unity: scenes. No scene files exist; the host registers a builder for each scene
// name, and a load runs it. Not Unity's code; only what the game, the host and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public class AsyncOperation {
        public bool isDone => true;
    }

    public static class SceneManager {
        // The host's builders, one for each scene name.
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> loaded = new List<string>();
        internal static string loading, active;
        internal static Scene Current => new Scene {name = loading ?? active};

        public static int sceneCount => loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene {name = loaded[index]};

        public static void LoadScene(string sceneName) {
            foreach (var o in Engine.objects.ToList())
                o.Kill();
            loaded.Clear();
            active = sceneName;
            Build(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
            if (mode == LoadSceneMode.Single)
                LoadScene(sceneName);
            else
                Build(sceneName);
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) {
            foreach (var o in Engine.objects.Where(o => o.scene.name == sceneName).ToList())
                o.Kill();
            loaded.Remove(sceneName);
            return new AsyncOperation();
        }

        // What the builder made wakes only after it returns, so its fields are set before Awake.
        static void Build(string sceneName) {
            loaded.Add(sceneName);
            loading = sceneName;
            builders[sceneName]();
            loading = null;
            foreach (var o in Engine.objects.Where(o => o.scene.name == sceneName && o.transform.parent is null).ToList())
                o.Wake(true);
        }

        internal static void Reset() {
            loaded.Clear();
            active = null;
        }
    }
}
