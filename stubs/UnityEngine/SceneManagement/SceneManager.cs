// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager and LoadSceneMode. Loading runs the builder
// the host registered for that scene name (UnityEngine.StandIn.Host.RegisterScene); LoadScene takes effect at
// the end of the current frame (at once between frames); LoadSceneAsync reaches progress 0.9 on the next frame and
// activates on the one after; UnloadSceneAsync completes on the next frame.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return new Scene(StandIn.Scenes.Active.handle); }

        public static bool SetActiveScene(Scene scene) { return StandIn.Scenes.SetActive(StandIn.Scenes.ByHandle(scene.handle)); }

        public static Scene GetSceneByName(string name)
        {
            StandIn.LoadedScene s = StandIn.Scenes.FindLoaded(name);
            return s == null ? default(Scene) : new Scene(s.handle);
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int index = StandIn.Scenes.BuildIndexOf(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            StandIn.Scenes.Load(index, mode);
        }

        public static void LoadScene(int sceneBuildIndex) { StandIn.Scenes.Load(sceneBuildIndex, LoadSceneMode.Single); }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { StandIn.Scenes.Load(sceneBuildIndex, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            int index = StandIn.Scenes.BuildIndexOf(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            return LoadSceneAsync(index, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!StandIn.Scenes.Exists(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            // As in Unity, one frame reaches progress 0.9 (loaded, not yet activated); activation comes on a
            // later frame, once allowSceneActivation is true.
            AsyncOperation op = new AsyncOperation();
            // Progress is set to 0.9 in a single step, where Unity's progress can pass through
            // values in between while the scene loads.
            op.StandInDriveBy(() =>
            {
                if (op.progress < 0.9f)
                {
                    op.StandInSetProgress(0.9f);
                    return false;
                }
                if (!op.allowSceneActivation) return false;
                StandIn.Scenes.LoadNow(sceneBuildIndex, mode);
                return true;
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            foreach (StandIn.LoadedScene s in StandIn.Scenes.Loaded)
                if (s.buildIndex == sceneBuildIndex) return UnloadSceneAsync(new Scene(s.handle));
            return null;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            StandIn.LoadedScene s = StandIn.Scenes.ByHandle(scene.handle);
            if (s == null || !s.isLoaded) return null;
            AsyncOperation op = new AsyncOperation();
            op.StandInDriveBy(() =>
            {
                StandIn.Scenes.UnloadNow(s, true);
                return true;
            });
            return op;
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (sceneLoaded != null) sceneLoaded(scene, mode);
        }

        internal static void RaiseSceneUnloaded(Scene scene)
        {
            if (sceneUnloaded != null) sceneUnloaded(scene);
        }

        internal static void RaiseActiveSceneChanged(Scene from, Scene to)
        {
            if (activeSceneChanged != null) activeSceneChanged(from, to);
        }

        internal static void ResetEvents()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
