// A stand-in for the Unity engine, written for the scripts in src/: the scene's frame loop, scene
// loading, input set by the host, the clock, the screen and the saved preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: the objects of the loaded scene and one frame of it.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Start on new behaviours; physics and trigger contacts; Update; then destroyed objects
        /// leave and a scene asked for by LoadScene is loaded.
        /// </summary>
        public static void Frame()
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }

            foreach (Rigidbody2D body in objects.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
                body.position += body.velocity * Time.deltaTime;

            // OnTriggerEnter2D is called once per contact, on the frame the two boxes start to overlap.
            var colliders = objects.Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (!colliders[i].Overlaps(colliders[j])) continue;
                    touching.Add((colliders[i], colliders[j]));
                    if (contacts.Contains((colliders[i], colliders[j]))) continue;
                    Trigger(colliders[i], colliders[j]);
                    Trigger(colliders[j], colliders[i]);
                }
            contacts = touching;

            foreach (MonoBehaviour behaviour in Behaviours())
                Call(behaviour, "Update");

            objects.RemoveAll(Destroyed);
            if (SceneManager.pending >= 0)
            {
                int index = SceneManager.pending;
                SceneManager.pending = -1;
                objects.Clear();
                contacts.Clear();
                SceneManager.scenes[index]();
            }
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static bool Destroyed(GameObject o) =>
            o.destroyed || (o.transform.parent != null && Destroyed(o.transform.parent.gameObject));

        static void Trigger(Collider2D collider, Collider2D other)
        {
            foreach (MonoBehaviour behaviour in collider.gameObject.components.OfType<MonoBehaviour>().ToList())
                Call(behaviour, "OnTriggerEnter2D", other);
        }

        // The scripts' Start, Update and OnTriggerEnter2D are private: found by reflection.
        static void Call(MonoBehaviour behaviour, string name, params object[] args) =>
            behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, args);
    }

    public static class Time
    {
        public static readonly float deltaTime = 1f / 60;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum KeyCode { Space, Escape, LeftArrow, RightArrow }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>
    /// The host sets the touches and the keys that went down or up for each frame.
    /// </summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        // Read by the host, which stops.
        public static bool hasQuit;

        public static void Quit() => hasQuit = true;
    }

    /// <summary>
    /// Kept in a plain file in the working directory, one key=value a line, read back on the next start.
    /// </summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static readonly Dictionary<string, int> values = File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value) => values[key] = value;

        public static void Save() => File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene builders, registered by the host under their build index.</summary>
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int pending = -1;

        // The scene is loaded at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    }
}
