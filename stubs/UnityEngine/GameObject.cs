/*
 * Stand-in for the Unity engine's scene objects and player loop (no renderer): game objects with
 * their components and transforms, behaviours driven frame by frame, and coroutines. Player is the
 * stand-in's own host side: it loads a scene by name and runs one frame at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// The truth test of `if (loadingPage)`: whether the object is there.
        /// </summary>
        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Player.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Without a renderer an object holds nothing native, so there is nothing to release.
        /// </summary>
        public static void Destroy(Object obj)
        {
        }
    }

    public class GameObject : Object
    {
        public string name;
        public readonly RectTransform transform;
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            Player.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        /// <summary>
        /// A behaviour added here gets Awake and Start on the next frame, so its fields can be wired first.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Player.unstarted.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// An active object by name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Player.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>
        /// Calls the method of that name on each of the object's behaviours that has it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            object[] args = value == null ? new object[0] : new[] { value };
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Player.Invoke(behaviour, methodName, args);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// A child by name, or null.
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine to its first yield; the player resumes it on later frames.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Player.Step(routine);
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> started = new List<MonoBehaviour>();
        private static List<IEnumerator> nextFrame = new List<IEnumerator>();
        private static List<IEnumerator> endOfFrame = new List<IEnumerator>();

        /// <summary>
        /// Set by Application.Quit.
        /// </summary>
        public static bool HasQuit;

        /// <summary>
        /// Drops every object, with its behaviours and coroutines, and makes name the loaded level.
        /// </summary>
        public static void LoadScene(string name)
        {
            objects.Clear();
            unstarted.Clear();
            started.Clear();
            nextFrame.Clear();
            endOfFrame.Clear();
            Application.loadedLevelName = name;
        }

        /// <summary>
        /// Awake then Start for the behaviours added since the last frame, Update for all, then the
        /// coroutines waiting for this frame, then those waiting for its end.
        /// </summary>
        public static void RunFrame()
        {
            List<MonoBehaviour> starting = unstarted.ToList();
            unstarted.Clear();
            starting.ForEach(b => Invoke(b, "Awake", new object[0]));
            starting.ForEach(b => Invoke(b, "Start", new object[0]));
            started.AddRange(starting);
            started.ToList().ForEach(b => Invoke(b, "Update", new object[0]));
            Resume(ref nextFrame);
            Resume(ref endOfFrame);
        }

        private static void Resume(ref List<IEnumerator> waiting)
        {
            List<IEnumerator> due = waiting;
            waiting = new List<IEnumerator>();
            due.ForEach(Step);
        }

        internal static void Step(IEnumerator routine)
        {
            if (Run(() => routine.MoveNext()))
            {
                (routine.Current is WaitForEndOfFrame ? endOfFrame : nextFrame).Add(routine);
            }
        }

        internal static void Invoke(MonoBehaviour behaviour, string methodName, object[] args)
        {
            MethodInfo method = behaviour.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method != null)
            {
                Run(() => method.Invoke(behaviour, args));
            }
        }

        /// <summary>
        /// As in Unity, an exception in a script is logged and the frame goes on.
        /// </summary>
        private static T Run<T>(Func<T> script)
        {
            try
            {
                return script();
            }
            catch (Exception e)
            {
                Console.WriteLine("[exception] " + (e is TargetInvocationException ? e.InnerException : e));
                return default(T);
            }
        }
    }
}
