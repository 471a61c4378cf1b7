// A plain stand-in for the Unity engine: only what the scripts in src/ and the host in example/ call.
using System;
using System.Collections.Generic;
using System.Reflection;
using Numerics = System.Numerics;

namespace UnityEngine {
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public class GameObject {
        private readonly List<Component> components = new List<Component>();
        public string name;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeInHierarchy { get; private set; } = true;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// This only sets the flag. Unlike Unity, no OnEnable or OnDisable runs, and a first
        /// activation brings no Awake or Start.
        /// </summary>
        public void SetActive(bool value) => activeInHierarchy = value;

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

        /// <summary>
        /// A method that no component has is skipped silently, whereas Unity's default reports an
        /// error.
        /// </summary>
        public void SendMessage(string methodName, object value = null) {
            foreach (Component component in components.ToArray()) {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component {
        public Vector3 position;
    }

    public class Collider : Component { }

    public record Collision(Transform transform);

    public record struct Vector2(float x, float y) {
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    }

    public record struct Vector3(float x, float y, float z);

    public static class Mathf {
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public record struct Touch(Vector2 position, Vector2 deltaPosition, TouchPhase phase);

    public static class Input {
        public static Touch[] touches = { };
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Random {
        private static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time {
        public static float deltaTime;
    }

    // Runs in a straight line to its destination: no navmesh, no physics.
    public class NavMeshAgent : Behaviour {
        private Vector3? target;
        public float speed;
        public bool isStopped { get; private set; }
        /// <summary>
        /// This is always false here, while Unity's is true while a path is still being computed.
        /// </summary>
        public bool pathPending => false;

        public Vector3 destination {
            get => target ?? transform.position;
            set => target = value;
        }

        public float remainingDistance => Numerics.Vector3.Distance(Of(transform.position), Of(destination));
        private static Numerics.Vector3 Of(Vector3 v) => new Numerics.Vector3(v.x, v.y, v.z);

        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;

        private void Update() {
            float distance = remainingDistance;
            if (isStopped || !enabled || distance == 0f) {
                return;
            }
            Numerics.Vector3 next = Numerics.Vector3.Lerp(Of(transform.position), Of(destination), Math.Min(1f, speed * Time.deltaTime / distance));
            transform.position = new Vector3(next.X, next.Y, next.Z);
        }
    }

    public static class PlayerPrefs {
        /// <summary>
        /// Values are kept in memory for the process only, unlike Unity, which saves them between
        /// runs.
        /// </summary>
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteKey(string key) => ints.Remove(key);
    }

    public static class Application {
        public static bool quitRequested;
        /// <summary>
        /// This only records the call, whereas Unity would end the player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    // Blank placeholder art.
    public class Sprite {
        public string name;
    }

    public class AudioSource : Behaviour {
        public bool mute;
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        // The last scene asked for, for the host to build; null while none is.
        public static int? requestedScene;
        public static void LoadScene(int sceneBuildIndex) => requestedScene = sceneBuildIndex;
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text;
    }

    public class Image : Behaviour {
        public Sprite sprite;
    }
}
