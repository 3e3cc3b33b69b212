// Stand-in for Unity's object model (UnityEngine): objects, the hierarchy, components and the
// script lifecycle. Not Unity's code: no rendering, physics, serialization or editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool alive => !destroyed;

        public static implicit operator bool(Object obj) => !(obj is null) && obj.alive;

        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override string ToString() => name;

        /// <summary>
        /// Builds a fresh copy of a prefab made by Engine.Prefab; returns the copy's matching part.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only objects made by Engine.Prefab carry a builder, so any other original makes the
            // call throw. Unity clones any object as it stands, runtime changes included.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = null;
            Engine.Build(() => copy = source.prefab());
            return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
        }

        /// <summary>
        /// Destroys a GameObject with its children (components are not destroyed alone here).
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);

        public static void DontDestroyOnLoad(Object target)
        {
            Transform root = (target as GameObject ?? (target as Component).gameObject).transform;
            while (!(root.parent is null))
            {
                root = root.parent;
            }
            root.gameObject.kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool asset = Engine.assets > 0;
        internal Func<GameObject> prefab;
        internal bool kept;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            if (!asset)
            {
                Engine.roots.Add(this);
            }
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Refresh(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool alive => !destroyed && gameObject;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        /// <summary>
        /// World position: the parents' offsets added up (no rotation or scale).
        /// </summary>
        public Vector3 position => parent is null ? localPosition : parent.position + localPosition;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Matches only a direct child's exact name. Unity's Find also takes a path such as "a/b".
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);

        /// <summary>
        /// localPosition is kept as is, so the world position moves with the new parent. Unity's
        /// SetParent keeps the world position by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parent is null)
            {
                Engine.roots.Remove(gameObject);
            }
            else
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent is null)
            {
                if (!gameObject.asset)
                {
                    Engine.roots.Add(gameObject);
                }
            }
            else
            {
                newParent.children.Add(this);
            }
            Engine.Refresh(gameObject);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool running, awoken, started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        /// <summary>
        /// Runs Awake (once), OnEnable and OnDisable as the script's activity changes.
        /// </summary>
        internal void SetRunning(bool value)
        {
            if (running == value)
            {
                return;
            }
            running = value;
            if (!value)
            {
                Engine.Call(this, "OnDisable");
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Engine.Call(this, "Awake");
            }
            Engine.Call(this, "OnEnable");
            if (!started)
            {
                Engine.starts.Add(this);
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;

        internal void Tick()
        {
            if (!owner || !owner.running)
            {
                Engine.coroutines.Remove(this);
            }
            else if (!(routine.Current is WaitUntil wait) || wait.predicate())
            {
                // Any yielded value other than WaitUntil resumes the routine on the next frame.
                // Unity honours other yield instructions too, such as waiting on a nested
                // coroutine.
                Advance();
            }
        }

        internal void Advance()
        {
            bool more = false;
            Engine.Guard(() => more = routine.MoveNext());
            if (!more)
            {
                Engine.coroutines.Remove(this);
            }
        }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }
}
