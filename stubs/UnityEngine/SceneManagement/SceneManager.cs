// Stand-in for the Unity engine, not Unity: scenes by name in build order, each built by code the
// host registers. A load takes effect at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<string> order = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static string next;

        // For the host: the scenes in build order.
        public static void SetBuildOrder(params string[] names)
        {
            order.Clear();
            order.AddRange(names);
        }

        // For the host: the code that builds a scene when it loads.
        public static void Register(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            if (!order.Contains(sceneName))
            {
                throw new ArgumentException($"Scene '{sceneName}' is not in the build order");
            }
            next = sceneName;
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene(order[sceneBuildIndex]);

        internal static void Reset()
        {
            builders.Clear();
            active = new Scene { name = "", buildIndex = -1 };
            next = null;
        }

        internal static void EndOfFrame()
        {
            if (next == null)
            {
                return;
            }
            string name = next;
            next = null;
            Engine.Unload();
            active = new Scene { name = name, buildIndex = order.IndexOf(name) };
            if (builders.TryGetValue(name, out Action build))
            {
                build();
            }
        }
    }
}
