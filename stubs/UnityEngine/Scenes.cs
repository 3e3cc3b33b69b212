// Stand-in for Unity's scene management (UnityEngine.SceneManagement). Not Unity's code: there are
// no scene files; the host program registers a builder for each scene path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public string path { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, (string path, Action build)> scenes = new Dictionary<string, (string, Action)>();
        static Scene active = new Scene { name = "", path = "" };

        public static void AddScene(string path, Action build) => scenes[Path.GetFileNameWithoutExtension(path)] = (path, build);

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, then builds the named scene.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            (string path, Action build) = scenes[sceneName];
            Engine.roots.Where(root => !root.kept).ToList().ForEach(Object.Destroy);
            active = new Scene { name = sceneName, path = path };
            Engine.Build(build);
        }
    }
}
