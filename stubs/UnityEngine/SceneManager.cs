// Stand-in for the Unity engine (UnityEngine.SceneManagement.SceneManager). The stand-in has no
// scene files: the host registers the loader that builds a scene's objects by its name. As in the
// engine, LoadScene takes effect once the frame is over: the objects not kept by DontDestroyOnLoad
// go, then the loader builds the scene.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Builds the named scene's objects; the host sets it.</summary>
        public static Action<string> sceneLoader;
        internal static string pendingScene;

        public static void LoadScene(string sceneName)
        {
            pendingScene = sceneName;
        }

        /// <summary>Called by the frame loop at the end of a frame.</summary>
        internal static void LoadPending()
        {
            string sceneName = pendingScene;
            if (sceneName == null)
            {
                return;
            }
            pendingScene = null;
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroyOnLoad)
                {
                    EngineLoop.DestroyNow(go);
                }
            }
            if (sceneLoader != null)
            {
                sceneLoader(sceneName);
            }
        }
    }
}
