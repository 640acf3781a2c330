// Stand-in for the Unity engine's player loop, not Unity itself: what the engine does around the
// scripts (activation messages, frames, coroutines, animator states, scene loads), and the calls by
// which a host delivers what Unity's physics, input and deserialisation would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame here runs exactly one FixedUpdate and one Update, Step seconds of game time
        /// apart, while Unity's frames vary in length and can run none or several fixed steps each.
        /// </summary>
        public const float Step = 0.02f;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>One builder a scene build index; SceneManager.LoadScene runs it.</summary>
        public static readonly List<Action> Scenes = new List<Action>();
        internal static int frame, scene = -1, nextScene = -1;
        internal static float time => frame * Step;
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        // Objects made while a scene builds; they wake once it is built.
        static List<GameObject> loading;

        /// <summary>A prefab asset: it is cloned, takes no part in the loop and outlives scene loads.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

        /// <summary>Sets a field or auto-property, private ones too, as Unity's deserialisation does.</summary>
        public static void Set(object target, string member, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(member, All) ?? type.GetField($"<{member}>k__BackingField", All);
                if (field == null) continue;
                field.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, member);
        }

        /// <summary>
        /// Delivers what the physics engine would find: OnCollisionEnter2D, OnCollisionStay2D or
        /// OnTriggerEnter2D between a and b, with b's surface normal at the contact. A disabled
        /// collider touches nothing.
        /// </summary>
        public static void Contact(string message, GameObject a, GameObject b, Vector2 normal)
        {
            if (a.GetComponent<Collider2D>()?.enabled == false || b.GetComponent<Collider2D>()?.enabled == false) return;
            bool trigger = message.StartsWith("OnTrigger");
            Send(a, message, false, trigger ? b.GetComponent<Collider2D>() : new Collision2D { gameObject = b, contacts = new[] { new ContactPoint2D { normal = normal } } });
            Send(b, message, false, trigger ? a.GetComponent<Collider2D>() : new Collision2D { gameObject = a, contacts = new[] { new ContactPoint2D { normal = -normal } } });
        }

        /// <summary>The key reads as released during the next frame.</summary>
        public static void ReleaseKey(KeyCode key) => keysUp.Add(key);

        /// <summary>Destroys every object, prefabs too, and sets time back to 0.</summary>
        public static void Reset()
        {
            foreach (var obj in objects.ToArray())
                if (obj.transform.parent == null) Destroy(obj, true);
            coroutines.Clear();
            toDestroy.Clear();
            keysUp.Clear();
            frame = 0;
            scene = nextScene = -1;
        }

        public static void Run(float seconds)
        {
            for (float t = Step; t < seconds + Step / 2; t += Step) Frame();
        }

        public static void Frame()
        {
            frame++;
            Broadcast("FixedUpdate");
            // No gravity is applied and no collisions are found in this loop, while Unity's
            // Rigidbody2D falls under gravity by default and collides on its own.
            foreach (var body in Active<Rigidbody2D>())
            {
                if (!body.simulated) continue;
                body.linearVelocity += body.force * Step;
                body.force = Vector2.zero;
                body.transform.position += (Vector3)(body.linearVelocity * Step);
            }
            // No LateUpdate is ever sent; Unity calls LateUpdate after Update each frame.
            Broadcast("Update");
            Resume(c => !(c.wait is WaitForEndOfFrame) && c.frame < frame && time >= c.resumeAt - 1e-4f);
            foreach (var animator in Active<Animator>())
                if (animator.enabled) animator.Step();
            Resume(c => c.wait is WaitForEndOfFrame);
            keysUp.Clear();
            foreach (var obj in toDestroy.ToArray()) Destroy(obj, true);
            toDestroy.Clear();
            if (nextScene >= 0) Load();
        }

        static void Load()
        {
            scene = nextScene;
            nextScene = -1;
            foreach (var obj in objects.ToArray())
                if (obj.transform.parent == null && !obj.kept && !obj.prefab) Destroy(obj, true);
            loading = new List<GameObject>();
            Scenes[scene]();
            var made = loading;
            loading = null;
            foreach (var obj in made)
                if (Live(obj) && obj.activeInHierarchy) Walk(obj, false, false);
        }

        static bool Live(GameObject obj) => !obj.destroyed && !Root(obj).prefab;
        static GameObject Root(GameObject obj) => obj.transform.parent == null ? obj : Root(obj.transform.parent.gameObject);
        static bool Wakes(GameObject obj) => loading == null && Live(obj) && obj.activeInHierarchy;

        internal static void Created(GameObject obj)
        {
            objects.Add(obj);
            loading?.Add(obj);
        }

        internal static void Added(Component component)
        {
            if (component is Behaviour behaviour && Wakes(component.gameObject)) Enable(behaviour);
        }

        internal static void Changed(GameObject obj, bool was)
        {
            if (loading == null && Live(obj) && was != obj.activeInHierarchy) Walk(obj, was, true);
        }

        // Awake and OnEnable, or OnDisable and the end of its coroutines, for the object and,
        // with children, for its active children.
        static void Walk(GameObject obj, bool disable, bool children)
        {
            foreach (var component in obj.components.ToArray())
            {
                if (!(component is Behaviour behaviour) || obj.destroyed) continue;
                if (disable) coroutines.RemoveAll(c => ReferenceEquals(c.owner, behaviour));
                if (!behaviour.enabled) continue;
                if (disable) Call(behaviour, "OnDisable");
                else if (!behaviour.awoken || children) Enable(behaviour);
            }
            if (children)
                foreach (var child in obj.transform.children.ToArray())
                    if (child.gameObject.activeSelf) Walk(child.gameObject, disable, true);
        }

        static void Enable(Behaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (!behaviour.destroyed) Call(behaviour, "OnEnable");
        }

        internal static void Destroy(Object obj, bool now)
        {
            // Only a GameObject is destroyed here; a component passed to Destroy stays in place,
            // whereas Unity's Destroy removes that component from its object.
            if (!now) toDestroy.Add(obj);
            else if (obj is GameObject go && !go.destroyed)
            {
                if (Wakes(go)) Walk(go, true, true);
                go.activeSelf = false;
                go.transform.SetParent(null, false);
                Mark(go);
            }
        }

        static void Mark(GameObject obj)
        {
            obj.destroyed = true;
            objects.Remove(obj);
            foreach (var component in obj.components) component.destroyed = true;
            coroutines.RemoveAll(c => ReferenceEquals(c.owner.gameObject, obj));
            foreach (var child in obj.transform.children) Mark(child.gameObject);
        }

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var clone = Copy(original as GameObject ?? (original as Component).gameObject, parent, map);
            // Non-Object values are assigned as they are, so a public List or an array of plain
            // values is shared between clone and original, while Unity's Instantiate gives the
            // clone its own copy.
            foreach (var pair in map)
                for (var type = pair.Key.GetType(); pair.Key is Component && type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(All))
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
            if (Wakes(clone)) Walk(clone, false, true);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf };
            clone.transform.Attach(parent);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var component in source.components)
            {
                if (component is Transform) continue;
                var copy = (Component)Activator.CreateInstance(component.GetType());
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children) Copy(child.gameObject, clone.transform, map);
            return clone;
        }

        // References into the copied hierarchy lead to the clone's own parts.
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj) return map.TryGetValue(obj, out var inside) ? inside : obj;
            if (!(value is Object[] array)) return value;
            array = (Object[])array.Clone();
            for (int i = 0; i < array.Length; i++) array[i] = (Object)Remap(array[i], map);
            return array;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!Wakes(owner.gameObject))
            {
                Debug.LogError($"Coroutine couldn't be started: {owner.name} is inactive");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine };
            Advance(coroutine);
            return coroutine;
        }

        static void Resume(Predicate<Coroutine> due)
        {
            foreach (var coroutine in coroutines.ToArray())
                if (coroutines.Contains(coroutine) && due(coroutine)) Advance(coroutine);
        }

        static void Advance(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
            if (!coroutine.routine.MoveNext() || !Wakes(coroutine.owner.gameObject)) return;
            coroutine.wait = coroutine.routine.Current;
            coroutine.frame = frame;
            coroutine.resumeAt = time + (coroutine.wait is WaitForSeconds wait ? wait.seconds : 0);
            coroutines.Add(coroutine);
        }

        // Start before a behaviour's first frame, then the message.
        static void Broadcast(string message)
        {
            foreach (var obj in objects.ToArray())
                foreach (var component in obj.components.ToArray())
                {
                    if (!(component is Behaviour behaviour) || !behaviour.enabled || !Wakes(obj)) continue;
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        Call(behaviour, "Start");
                    }
                    if (Wakes(obj)) Call(behaviour, message);
                }
        }

        /// <summary>Sends a message to an active object's enabled behaviours, and with children to theirs.</summary>
        internal static void Send(GameObject obj, string message, bool children, params object[] args)
        {
            if (!Wakes(obj)) return;
            foreach (var component in obj.components.ToArray())
                if (component is Behaviour behaviour && behaviour.enabled) Call(behaviour, message, args);
            if (children)
                foreach (var child in obj.transform.children.ToArray()) Send(child.gameObject, message, true, args);
        }

        // Messages reach private methods by name, as Unity's do.
        static void Call(Behaviour behaviour, string message, params object[] args)
        {
            var key = (behaviour.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                for (var type = behaviour.GetType(); method == null && type != null; type = type.BaseType)
                    method = methods[key] = Array.Find(type.GetMethods(All), m => m.Name == message && m.GetParameters().Length == args.Length);
            if (method == null || behaviour.destroyed) return;
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                // The exception escapes Frame and ends the run, while Unity logs an exception from
                // a message and goes on with the other scripts and later frames.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        static IEnumerable<T> Active<T>() where T : Component
        {
            foreach (var obj in objects.ToArray())
                if (Wakes(obj) && obj.GetComponent<T>() is T component) yield return component;
        }

        internal static T First<T>() where T : Behaviour
        {
            foreach (var component in Active<T>())
                if (component.enabled) return component;
            return null;
        }

        internal static GameObject Find(string name) => objects.Find(obj => obj.name == name && Wakes(obj));
    }
}
