// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement).
// The host registers a builder for each scene name, as Unity's build settings list the scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal sealed class SceneData
    {
        internal readonly List<GameObject> Roots = new List<GameObject>();
        internal string Name;
        internal bool Live;
    }

    public struct Scene
    {
        internal readonly SceneData Data;

        internal Scene(SceneData data) { Data = data; }

        public string name => Data?.Name;

        public bool isLoaded => Data != null && Data.Live;

        public GameObject[] GetRootGameObjects() => Data == null ? new GameObject[0] : Data.Roots.ToArray();

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (Data != null) rootGameObjects.AddRange(Data.Roots);
        }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded = delegate { };

        public static event UnityAction<Scene> sceneUnloaded = delegate { };

        public static int sceneCount => Engine.Scenes.Count;

        public static Scene GetSceneAt(int index) => new Scene(Engine.Scenes[index]);

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Engine.ActiveScene = scene.Data;
            return true;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null || !scene.isLoaded || go.Scene == scene.Data) return;
            go.Scene?.Roots.Remove(go);
            (go.Scene = scene.Data).Roots.Add(go);
        }

        public static void LoadScene(string sceneName)
        {
            // The current scenes are unloaded and the new one is built before this call returns,
            // unlike Unity, which finishes the load on the next frame.
            foreach (var scene in Engine.Scenes.ToArray()) Unload(scene);
            var data = Create(sceneName);
            if (data != null) Build(data, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Builders.ContainsKey(sceneName))
            {
                Debug.LogErrorFormat("Scene '{0}' couldn't be loaded because it has not been added to the build settings.", sceneName);
                return null;
            }

            return Engine.Operation(operation =>
            {
                operation.progress = Mathf.Min(0.9f, operation.progress + 0.45f);
                if (operation.progress < 0.9f || !operation.allowSceneActivation) return;
                // A Single load on this path leaves every other loaded scene in place, unlike
                // Unity, which unloads them when the new scene opens.
                Build(Create(sceneName), mode);
                operation.progress = 1f;
                operation.isDone = true;
            });
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var data = Engine.Scenes.FirstOrDefault(scene => scene.Name == sceneName);
            if (data == null) throw new ArgumentException("Scene to unload is invalid");
            return Engine.Operation(operation =>
            {
                Unload(data);
                operation.progress = 1f;
                operation.isDone = true;
            });
        }

        internal static void Reset()
        {
            Builders.Clear();
            sceneLoaded = delegate { };
            sceneUnloaded = delegate { };
        }

        private static SceneData Create(string sceneName)
        {
            Action builder;
            if (!Builders.TryGetValue(sceneName, out builder))
            {
                Debug.LogErrorFormat("Scene '{0}' couldn't be loaded because it has not been added to the build settings.", sceneName);
                return null;
            }

            var data = new SceneData { Name = sceneName };
            Engine.Scenes.Add(data);
            if (Engine.ActiveScene == null) Engine.ActiveScene = data;
            var building = Engine.BuildingScene;
            Engine.BuildingScene = data;
            try
            {
                builder();
            }
            finally
            {
                Engine.BuildingScene = building;
            }

            return data;
        }

        private static void Build(SceneData data, LoadSceneMode mode)
        {
            var building = Engine.BuildingScene;
            Engine.BuildingScene = data;
            data.Live = true;
            foreach (var root in data.Roots.ToArray()) Engine.Wake(root);
            Engine.BuildingScene = building;
            sceneLoaded(new Scene(data), mode);
        }

        internal static void Unload(SceneData data)
        {
            if (!data.Live) return;
            foreach (var root in data.Roots.ToArray()) Engine.DestroyNow(root);
            data.Live = false;
            Engine.Scenes.Remove(data);
            if (Engine.ActiveScene == data) Engine.ActiveScene = Engine.Scenes.FirstOrDefault();
            sceneUnloaded(new Scene(data));
        }
    }
}
