// Stand-in for Unity's player loop (UnityEngine). Not Unity's code: the host program builds scenes
// and prefabs from code, then calls Engine.Step once a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int assets;
        static int loading;
        static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Every live object in the scene and kept across loads, parents before their children.
        /// </summary>
        public static IEnumerable<GameObject> Objects => roots.ToArray().SelectMany(Tree);

        static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)));

        /// <summary>
        /// A prefab asset: never awake itself; Instantiate builds each copy anew with build.
        /// </summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            assets++;
            GameObject prefab = build();
            assets--;
            prefab.prefab = build;
            return prefab;
        }

        /// <summary>
        /// Runs build with callbacks held back, so all fields are set before any Awake or OnEnable.
        /// </summary>
        public static void Build(Action build)
        {
            loading++;
            try
            {
                build();
            }
            finally
            {
                loading--;
            }
            roots.ToList().ForEach(Refresh);
        }

        internal static void Refresh(GameObject root)
        {
            if (loading > 0 || root.asset)
            {
                return;
            }
            foreach (GameObject go in Tree(root))
            {
                bool running = !go.destroyed && go.activeInHierarchy;
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    behaviour.SetRunning(running);
                }
            }
        }

        internal static void Destroy(GameObject go)
        {
            if (!go)
            {
                return;
            }
            foreach (GameObject part in Tree(go))
            {
                part.destroyed = true;
            }
            Refresh(go);
            foreach (MonoBehaviour behaviour in Tree(go).SelectMany(part => part.components).OfType<MonoBehaviour>().Where(b => b.awoken))
            {
                Call(behaviour, "OnDestroy");
            }
            if (go.transform.parent is null)
            {
                roots.Remove(go);
            }
            else
            {
                go.transform.parent.children.Remove(go.transform);
            }
        }

        /// <summary>
        /// One frame: pending Starts, then Update, coroutines and LateUpdate of running scripts.
        /// </summary>
        public static void Step()
        {
            while (starts.Count > 0)
            {
                MonoBehaviour[] pending = starts.ToArray();
                starts.Clear();
                foreach (MonoBehaviour behaviour in pending.Where(b => b.running && !b.started))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            MonoBehaviour[] live = Objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.started).ToArray();
            Each(live, b => Call(b, "Update"));
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                Guard(coroutine.Tick);
            }
            Each(live, b => Call(b, "LateUpdate"));
        }

        static void Each(MonoBehaviour[] behaviours, Action<MonoBehaviour> call)
        {
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.running))
            {
                call(behaviour);
            }
        }

        /// <summary>
        /// Calls a script's message method (public or not, declared on it or a base) if it has one.
        /// </summary>
        internal static void Call(object target, string message)
        {
            (Type, string) key = (target.GetType(), message);
            if (!callbacks.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = key.Item1; method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                callbacks[key] = method;
            }
            if (method != null)
            {
                Guard(() => method.Invoke(target, null));
            }
        }

        /// <summary>
        /// As in Unity, an exception in a callback is logged with its stack and the frame goes on.
        /// </summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException t ? t.InnerException : e);
            }
        }
    }
}
