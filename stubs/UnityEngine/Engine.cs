// Stand-in for the Unity engine (not Unity): MonoBehaviour, its messages, coroutines, copies of
// objects, 2D trigger overlap and the frame loop that the console host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, isOn;

        /// <summary>
        /// In Unity, StartCoroutine on an inactive object logs an error and starts nothing. This
        /// stub runs the routine up to its first yield, and Resume drops it on the next frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) {
            if (coroutine != null) coroutine.done = true;
        }
    }

    public class YieldInstruction {
    }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool endOfFrame, done;
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction {
    }

    /// <summary>Host only: the scene registry and the frame loop of this stand-in.</summary>
    public static class Engine {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool building;
        internal static int quiet;
        static int frame;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static GameObject[] Roots => roots.ToArray();

        internal static void LoadScene(string name) {
            if (scenes.ContainsKey(name)) pendingScene = name;
            else Debug.LogError("Scene '" + name + "' is not registered");
        }

        internal static IEnumerable<GameObject> AllObjects() {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0) {
                var go = stack.Pop();
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; --i)
                    stack.Push(go.transform.children[i].gameObject);
            }
        }

        static List<MonoBehaviour> Behaviours() => AllObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>Runs one frame: a pending scene load, Start, Update, coroutines, triggers.</summary>
        public static void Frame() {
            if (pendingScene != null) {
                string name = pendingScene;
                pendingScene = null;
                foreach (var go in roots.ToArray()) Destroy(go);
                touching.Clear();
                Console.WriteLine("Scene " + name);
                building = true;
                try {
                    scenes[name]();
                } finally {
                    building = false;
                }
                foreach (var go in roots.ToArray()) Refresh(go);
            }
            ++frame;
            Time.time += Time.deltaTime;
            foreach (var mb in Behaviours().Where(b => b.isOn && !b.started)) {
                mb.started = true;
                Send(mb, "Start");
            }
            foreach (var mb in Behaviours().Where(b => b.isOn && b.started)) Send(mb, "Update");
            Resume(false);
            // Here trigger messages come after Update and the yield-null coroutines of each frame.
            // Unity sends them from its physics step, which runs before Update.
            Triggers();
            Resume(true);
            foreach (var pair in doomed.Where(p => p.Value <= Time.time).ToList()) {
                doomed.Remove(pair);
                Destroy(pair.Key);
            }
        }

        /// <summary>Sends Awake, OnEnable and OnDisable as the objects' active and enabled states now ask.</summary>
        internal static void Refresh(GameObject go) {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) {
                if (mb.destroyed) continue;
                bool active = go.activeInHierarchy;
                if (active && !mb.awoken) {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                bool on = go.activeInHierarchy && mb.enabled && mb.awoken;
                if (on == mb.isOn) continue;
                mb.isOn = on;
                if (!go.activeInHierarchy) coroutines.ForEach(c => c.done |= c.owner == mb);
                Send(mb, on ? "OnEnable" : "OnDisable");
            }
            foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void Send(Component target, string message, params object[] args) {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out var method)) {
                for (var type = key.Item1; method == null && type != null; type = type.BaseType)
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                methods[key] = method;
            }
            if (method == null) return;
            try {
                if (method.Invoke(target, args) is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Sends a message to every script on the object, enabled or not, as the engine does for input and triggers.</summary>
        public static void SendToAll(GameObject go, string message, params object[] args) {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Send(mb, message, args);
        }

        internal static void Step(Coroutine c) {
            bool more;
            try {
                more = c.routine.MoveNext();
            } catch (Exception e) {
                Debug.LogException(e);
                more = false;
            }
            if (!more) {
                c.done = true;
                return;
            }
            var current = c.routine.Current;
            c.resumeAt = current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            c.endOfFrame = current is WaitForEndOfFrame;
            c.yieldFrame = frame;
            if (!coroutines.Contains(c)) coroutines.Add(c);
        }

        static void Resume(bool endOfFrame) {
            foreach (var c in coroutines.ToList()) {
                if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy) {
                    coroutines.Remove(c);
                } else if (c.endOfFrame == endOfFrame && Time.time >= c.resumeAt && (endOfFrame || frame > c.yieldFrame)) {
                    Step(c);
                }
            }
        }

        static void Triggers() {
            var colliders = AllObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).OrderBy(c => c.id).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; ++i)
                for (int j = i + 1; j < colliders.Count; ++j)
                    if (colliders[i].Overlaps(colliders[j])) now.Add((colliders[i], colliders[j]));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList()) {
                SendToAll(a.gameObject, "OnTriggerEnter2D", b);
                SendToAll(b.gameObject, "OnTriggerEnter2D", a);
            }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList()) {
                SendToAll(a.gameObject, "OnTriggerExit2D", b);
                SendToAll(b.gameObject, "OnTriggerExit2D", a);
            }
            touching = now;
        }

        /// <summary>
        /// This stub destroys the object at once and sends no OnDestroy. Unity's Destroy waits
        /// until the end of the current frame and calls OnDestroy on each script.
        /// </summary>
        internal static void Destroy(Object obj) {
            if (!obj) return;
            if (obj is GameObject go) {
                foreach (var child in go.transform.children.ToList()) Destroy(child.gameObject);
                foreach (var component in go.components.ToList()) Destroy(component);
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                roots.Remove(go);
            } else if (obj is Component component) {
                if (component is MonoBehaviour mb && mb.isOn) {
                    mb.isOn = false;
                    Send(mb, "OnDisable");
                }
                if (!(component is Transform)) component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        internal static void DestroyLater(Object obj, float delay) => doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));

        /// <summary>Copies the object with its children and components; references inside it point into the copy.</summary>
        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            ++quiet;
            GameObject copy;
            try {
                copy = Copy(source, map);
                foreach (var pair in map.Where(p => p.Key is Component).ToList()) CopyFields(pair.Key, pair.Value, map);
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                if (position.HasValue) {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation;
                }
            } finally {
                --quiet;
            }
            if (copy.IsLive) Refresh(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map) {
            var copy = new GameObject(source.name, source.transform.GetType()) { activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
                map[component] = copy.AddComponent(component.GetType());
            foreach (var child in source.transform.children)
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>Copies what the engine would serialize: public and [SerializeField] fields, not delegates.</summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
            for (var type = from.GetType(); type != typeof(Object); type = type.BaseType) {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.IsDefined(typeof(NonSerializedAttribute))
                        || typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    field.SetValue(to, Remap(field.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map) {
            switch (value) {
                case Object obj:
                    return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case UnityEvent unityEvent:
                    return unityEvent.Copy(target => Remap(target, map));
                case IList list:
                    var type = value.GetType();
                    var copy = type.IsArray ? Array.CreateInstance(type.GetElementType(), list.Count) : (IList)Activator.CreateInstance(type);
                    for (int i = 0; i < list.Count; ++i) {
                        if (type.IsArray) copy[i] = Remap(list[i], map);
                        else copy.Add(Remap(list[i], map));
                    }
                    return copy;
                // Other reference values, such as instances of plain serializable classes, are
                // shared between the original and the copy here. Unity's Instantiate gives the
                // copy its own instances of them.
                default:
                    return value;
            }
        }
    }
}
