// Plain stand-in for the Unity engine, which no registry serves: only the types and members that the
// game's scripts, iTween and the host call, and the frame loop they need (Engine). No physics, no
// rendering, no sound: objects are names with a transform and components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return Engine.Held.Contains(key);
        }

        /// <summary>Only on the frame the key goes down.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.Held.Contains(key) && !Engine.heldBefore.Contains(key);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return ints.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name)
        {
            Engine.pending = name;
        }

        public static void Quit()
        {
            Engine.Quitting = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class GameObject
    {
        public string name;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>Active objects of the loaded scene only.</summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.Find(o => o.activeSelf && o.name == name);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>Calls the method of that name, private ones too, on each of the object's components.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToList())
                Engine.Call(component, methodName, value);
        }
    }

    public class Component
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public string name { get { return gameObject.name; } }
    }

    /// <summary>No parents: the local and the world values are one.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); }
            set { eulerAngles = value.eulerAngles; }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collider : Component
    {
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Routine running = new Engine.Routine { steps = routine, owner = this };
            Engine.routines.Add(running);
            Engine.Step(running);
        }

        public void StopAllCoroutines()
        {
            Engine.routines.RemoveAll(running => running.owner == this);
        }

        /// <summary>Calls the method of that name, private ones too, after that many seconds of scaled time.</summary>
        public void Invoke(string methodName, float time)
        {
            StartCoroutine(Later(methodName, time));
        }

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    /// <summary>
    /// The stand-in's own frame loop, which the host drives: the loaded scene's objects, held keys,
    /// running coroutines and the level load waiting for the end of the frame.
    /// </summary>
    public static class Engine
    {
        internal class Routine
        {
            public IEnumerator steps;
            public float wait;
            public MonoBehaviour owner;
        }

        /// <summary>Builds the named scene's objects; the host sets it.</summary>
        public static Action<string> Builder;
        public static string Scene;
        public static bool Quitting;
        public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static string pending;

        /// <summary>Drops the old scene's objects and coroutines, builds the named one and starts its behaviours.</summary>
        public static void Load(string name)
        {
            objects.Clear();
            routines.Clear();
            pending = null;
            Scene = name;
            Builder(name);
            StartBehaviours();
        }

        /// <summary>One frame of that many seconds: Start where due, Update, coroutines, then a pending load.</summary>
        public static void Frame(float step)
        {
            Time.deltaTime = step * Time.timeScale;
            StartBehaviours();
            foreach (MonoBehaviour behaviour in Behaviours())
                if (behaviour.gameObject.components.Contains(behaviour))
                    Call(behaviour, "Update");
            foreach (Routine running in routines.ToList())
                if ((running.wait -= Time.deltaTime) <= 0)
                    Step(running);
            heldBefore.Clear();
            heldBefore.UnionWith(Held);
            if (pending != null)
                Load(pending);
        }

        internal static void Step(Routine running)
        {
            if (running.steps.MoveNext())
                running.wait = running.steps.Current is WaitForSeconds wait ? wait.seconds : 0;
            else
                routines.Remove(running);
        }

        internal static void Call(object target, string methodName, object value = null)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
        }

        static void StartBehaviours()
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }
}
