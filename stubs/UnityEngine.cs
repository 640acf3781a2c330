// Stand-in for the Unity engine (UnityEngine), not Unity itself: its objects, components and
// helpers as far as the scripts use them. Host.cs plays the engine's player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object equals null, as in Unity.
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Unity's ToString adds the type in parentheses after the name, but this one gives the
        /// name alone.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original, Transform parent = null) where T : Object => Host.Instantiate(original, parent);
        public static void Destroy(Object obj) => Host.Destroy(obj, false);
        public static void DestroyImmediate(Object obj) => Host.Destroy(obj, true);
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab, kept;
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.Created(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) => Host.Find(name);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            Host.Changed(this, was);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Host.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (component is T found) return found;
            return default;
        }

        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            foreach (var child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal float resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    /// <summary>World values ignore the parents' rotation; scale and position carry down.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                Vector3 offset = value - (parentTransform == null ? Vector3.zero : parentTransform.position);
                Vector3 scale = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            Attach(parent);
            if (worldPositionStays) position = world;
            Host.Changed(gameObject, was);
        }

        internal void Attach(Transform parent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
        }

        /// <summary>
        /// Only a direct child whose name matches exactly is found, whereas Unity's Transform.Find
        /// also follows paths such as "a/b".
        /// </summary>
        public Transform Find(string name) => children.Find(child => child.name == name);
    }

    public class Rigidbody : Component { }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public bool simulated = true;
        internal Vector2 force;

        public void AddForce(Vector2 force) => this.force += force;
    }

    public class Collider2D : Behaviour { }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Host.First<Camera>();
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// Keeps its parameters. A trigger with a state enters it from the default state; when the
    /// state's length has passed it exits and calls OnStateExit of its behaviours.
    /// </summary>
    public class Animator : Behaviour
    {
        internal class State
        {
            public string trigger;
            public float length;
            public StateMachineBehaviour[] behaviours;
        }

        [SerializeField] internal List<State> states = new List<State>();
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        State current;
        float elapsed;

        /// <summary>For the host, as the animator controller asset would give it.</summary>
        public void AddState(string trigger, float length, params StateMachineBehaviour[] behaviours) =>
            states.Add(new State { trigger = trigger, length = length, behaviours = behaviours });

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;

        public void SetTrigger(string name)
        {
            State state = states.Find(s => s.trigger == name);
            if (current == null && state != null)
            {
                current = state;
                elapsed = 0;
            }
            else parameters[name] = true;
        }

        internal void Step()
        {
            if (current == null || (elapsed += Time.deltaTime) < current.length - 1e-4f) return;
            State exited = current;
            current = null;
            foreach (var behaviour in exited.behaviours) behaviour.OnStateExit(this, new AnimatorStateInfo(), 0);
        }

        void OnDisable()
        {
            current = null;
            parameters.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime => Host.Step;
        public static float time => Host.time;
    }

    public static class Debug
    {
        /// <summary>
        /// The context is ignored and the text goes to standard output, where Unity would link the
        /// entry to the context object in its console.
        /// </summary>
        public static void Log(object message, Object context = null) => Console.WriteLine(message);
        public static void LogError(object message, Object context = null) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Drawing does nothing: there is no renderer.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>
    /// Only None and Space exist, unlike Unity's full set of key codes.
    /// </summary>
    public enum KeyCode { None, Space }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) => Host.keysUp.Contains(key);
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// Unlike Unity's attributes, these keep no arguments: Range stores neither bound and Header
    /// keeps no text.
    /// </summary>
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Host.Scenes.Count;
        public static Scene GetActiveScene() => new Scene { buildIndex = Host.scene };
        /// <summary>Done at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.nextScene = sceneBuildIndex;
    }
}
