// Stand-in for the Unity engine: objects, components, the frame loop, input, resources and saved settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public readonly Transform transform;
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        // Like Unity, the new component's Awake runs at once.
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            component.Call("Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal void Collect(List<MonoBehaviour> behaviours)
        {
            behaviours.AddRange(components.OfType<MonoBehaviour>());
            foreach (var child in transform.children)
                child.gameObject.Collect(behaviours);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal void Call(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(this, null);
        }
    }

    public class Transform : Component
    {
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Records the child under its parent, in the order they come.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            // worldPositionStays is ignored, and the child is not taken off any earlier parent's
            // list, unlike Unity, which moves it from its old parent.
            parent.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field here, so setting it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private bool started;

        // The player loop in place of Unity's: the host runs one frame of the scene under root.
        // Each enabled behaviour gets Start once before its first Update, then Update every frame.
        public static void Frame(GameObject root, float deltaTime, params KeyCode[] keysDown)
        {
            Time.deltaTime = deltaTime;
            Input.keysDown = keysDown;
            var behaviours = new List<MonoBehaviour>();
            root.Collect(behaviours);
            foreach (var behaviour in behaviours.Where(b => b.enabled && !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.enabled))
                behaviour.Call("Update");
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
    }

    public class Sprite
    {
        public string name;
    }

    public static class Resources
    {
        // A folder Resources/path beside the program, one sprite per file, named after the file.
        public static T[] LoadAll<T>(string path) where T : Sprite, new()
        {
            // A missing folder throws DirectoryNotFoundException here, unlike Unity, which returns
            // an empty array when nothing is found.
            return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path))
                .Select(file => new T { name = Path.GetFileNameWithoutExtension(file) }).ToArray();
        }
    }

    // Kept in a plain file in the working folder, key=value a line.
    public static class PlayerPrefs
    {
        private const string file = "PlayerPrefs.txt";

        private static Dictionary<string, string> Read()
        {
            return File.Exists(file)
                ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => pair[1])
                : new Dictionary<string, string>();
        }

        public static int GetInt(string key)
        {
            return Read().TryGetValue(key, out var value) ? int.Parse(value) : 0;
        }

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value.ToString();
            // Each call writes the file at once, unlike Unity, which writes to disk on
            // PlayerPrefs.Save or when the application quits.
            File.WriteAllLines(file, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public enum KeyCode
    {
        UpArrow, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        internal static KeyCode[] keysDown = new KeyCode[0];

        // True only in the frame the key went down.
        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
