// A plain stand-in of the Unity engine, not the engine: only the members that src/ calls, and the
// player's part (Player) that the example and the tests use to build the scene and play frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public record struct Vector3(float x, float y, float z)
    {
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static readonly Color white = new Color(1f, 1f, 1f, 1f);
    }

    public enum KeyCode
    {
        Alpha1
    }

    public class Object
    {
        public string name;

        // Copies the prefab and its components, as a new object of the scene at that position.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            foreach (Component component in original.components.Skip(1))
            {
                copy.Add(component.CopyTo(copy));
            }
            copy.transform.position = position;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Player.Objects.Add(this);
        }

        // As in Unity, only active objects are found.
        public static GameObject Find(string name) => Player.Objects.Find(o => o.activeSelf && o.name == name);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;

        public void Rotate(float x, float y, float z)
        {
            eulerAngles = new Vector3((eulerAngles.x + x) % 360, (eulerAngles.y + y) % 360, (eulerAngles.z + z) % 360);
        }
    }

    public class MonoBehaviour : Component
    {
        // Calls the named method of this behaviour, private ones too, once the delay has passed.
        public void Invoke(string methodName, float time) => Player.Invokes.Add((Player.Time + time, this, methodName));
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    // Plays nothing: it writes one line when it starts or stops a clip, so a run shows what would be heard.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: " + clip.name + (loop ? " starts, looped" : " starts"));
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("sound: " + clip.name + " stops");
        }

        public void PlayOneShot(AudioClip oneShot) => Console.WriteLine("sound: " + oneShot.name + " plays once");
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Input
    {
        internal static KeyCode[] keysDown = new KeyCode[0];

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    // The Unity player's part, for the example and the tests only.
    public static class Player
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<(double At, MonoBehaviour Target, string Method)> Invokes = new List<(double, MonoBehaviour, string)>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        public static double Time { get; private set; }

        public static void Clear()
        {
            Objects.Clear();
            Invokes.Clear();
            started.Clear();
            Time = 0;
        }

        // Sets a field by name, private [SerializeField] ones too, as the scene loader does.
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        // Start once on each behaviour before its first Update, Update on the behaviours of active
        // objects, then the Invokes that have come due, earliest first.
        public static void Frame(float deltaTime, params KeyCode[] keys)
        {
            UnityEngine.Time.deltaTime = deltaTime;
            Time += deltaTime;
            Input.keysDown = keys;
            List<MonoBehaviour> behaviours = Objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(started.Add).ToList())
            {
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeSelf))
            {
                Call(behaviour, "Update");
            }
            while (Invokes.Any(i => i.At <= Time))
            {
                var due = Invokes.Where(i => i.At <= Time).OrderBy(i => i.At).First();
                Invokes.Remove(due);
                Call(due.Target, due.Method);
            }
            Input.keysDown = new KeyCode[0];
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }
}
