// Stand-in for the Unity engine, which can't be had here, with PlayerLoop.Run as the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        /// <summary>
        /// Destroy takes effect at once, detaching the object and marking it and all its children,
        /// unlike Unity, which destroys after the current frame's updates.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go)
            {
                go.transform.SetParent(null);
                foreach (var c in go.transform.GetComponentsInChildren<Component>(true))
                {
                    c.destroyed = c.gameObject.destroyed = true;
                    GameObject.s_All.Remove(c.gameObject);
                }
            }
            o.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new();
        internal readonly List<Component> components = new();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            s_All.Add(this);
        }

        /// <summary>
        /// Activating only sets the flag, and so does AddComponent: Awake and Start wait for the
        /// next PlayerLoop.Run frame. Unity instead runs Awake at once when an object first becomes
        /// active or gets a component while active.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => s_All.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            includeInactive || gameObject.activeInHierarchy
                ? gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>(includeInactive))).ToArray()
                : new T[0];

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        public Transform parent { get; private set; }
        /// <summary>
        /// position is a plain field, unrelated to the parent or to anchoredPosition, unlike Unity,
        /// where it follows the hierarchy.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }

        public Transform Find(string path) =>
            path.Split('/').Aggregate(this, (t, name) => t?.children.FirstOrDefault(c => c.gameObject.name == name));

        public void SetAsLastSibling() => SetParent(parent);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        readonly List<IEnumerator> m_Routines = new();

        public void StartCoroutine(IEnumerator routine)
        {
            var r = Flatten(routine);
            m_Routines.Add(r);
            if (!r.MoveNext()) m_Routines.Remove(r);
        }

        public void StopAllCoroutines() => m_Routines.Clear();

        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        internal void StepRoutines()
        {
            foreach (var r in m_Routines.ToArray())
            {
                if (m_Routines.Contains(r) && !r.MoveNext()) m_Routines.Remove(r);
            }
        }

        static IEnumerator Flatten(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is IEnumerator nested)
                {
                    for (var inner = Flatten(nested); inner.MoveNext();) yield return null;
                }
                else
                {
                    float until = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
                    do yield return null; while (Time.time < until);
                }
            }
        }
    }

    public static class PlayerLoop
    {
        static int s_Frame;

        public static void Run(float seconds)
        {
            // Every frame lasts exactly 1/30 s, unlike Unity's measured frame times, and seconds
            // round to frames with at least one: Run(0) steps one frame, Run(0.5f) fifteen.
            for (int frame = 0; frame < Math.Max(1, (int)Math.Round(seconds * 30)); frame++)
            {
                Time.deltaTime = 1 / 30f;
                Time.time = ++s_Frame / 30f;
                var live = GameObject.s_All.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
                foreach (var b in live.Where(b => !b.awoken)) { b.awoken = true; b.Send("Awake"); }
                foreach (var b in live.Where(b => !b.started)) { b.started = true; b.Send("Start"); }
                foreach (var b in live.Where(b => b.gameObject.activeInHierarchy)) b.Send("Update");
                foreach (var b in live.Where(b => b.gameObject.activeInHierarchy)) b.StepRoutines();
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) => m_Text = text;
        public override string ToString() => m_Text;
    }

    public class Sprite : Object { }

    public class Animator : Component
    {
        public float speed = 1;
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
            Debug.Log($"{gameObject.name} plays {stateName}");
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        float m_End;

        public bool isPlaying => Time.time < m_End;

        public void Play()
        {
            m_End = Time.time + clip.length;
            Debug.Log($"{gameObject.name} plays {clip.name}");
        }

        public void Stop() => m_End = 0;

        public void PlayOneShot(AudioClip clip, float volumeScale) => Debug.Log($"{gameObject.name} plays {clip.name} at volume {volumeScale}");
    }

    public static class Resources
    {
        /// <summary>
        /// Only AudioClips come back, built from a .wav file's header; any other T gives null,
        /// unlike Unity, which loads any asset type.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav");
            if (!File.Exists(file)) return null;
            var wav = File.ReadAllBytes(file);
            return new AudioClip { name = path, length = BitConverter.ToInt32(wav, 40) / (float)BitConverter.ToInt32(wav, 28) } as T;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text;
    }
}
