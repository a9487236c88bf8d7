// Plain stand-in for the Unity engine (not Unity): objects, components, messages, coroutines and the
// frame loop, enough for the project's scripts to run. It has no renderer, sound device or camera.
// The host (the example, a test) builds objects in code and drives frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

    public class Object {
        internal bool destroyed;
        string objectName = string.Empty;
        public HideFlags hideFlags;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b) {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Returns only the name, whereas Unity's Object.ToString appends the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }

        public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj != null) Engine.pendingDestroys.Add((obj, Time.time + t)); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        /// <summary>
        /// Only components are searched, so asking for GameObject returns nothing here, whereas
        /// Unity returns the active GameObjects.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type) {
            return Engine.AllComponents(Engine.sceneObjects.Where(g => g.activeInHierarchy)).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        bool active = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool withTransform) {
            this.name = name;
            if (withTransform) Attach(new Transform());
            inScene = !Engine.loadingTemplate;
            if (inScene) Engine.sceneObjects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>The active scene for objects of the scene; an invalid one for templates Resources loaded.</summary>
        public SceneManagement.Scene scene { get { return inScene ? SceneManagement.SceneManager.GetActiveScene() : default(SceneManagement.Scene); } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy {
            get { return inScene && !destroyed && active && (transform.parentField == null || transform.parentField.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            if (value == active) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        internal void Attach(Component c) { c.owner = this; components.Add(c); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in req.types) if (t != null && GetComponent(t) == null) AddComponent(t);
            if (type == typeof(RectTransform)) return ToRectTransform();
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(type) != null) {
                Debug.LogWarning("Can't add component '" + type.Name + "' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        RectTransform ToRectTransform() {
            if (transform is RectTransform existing) return existing;
            Transform old = transform;
            RectTransform rect = new RectTransform();
            rect.owner = this;
            rect.localPosition = old.localPosition; rect.localRotation = old.localRotation; rect.localScale = old.localScale;
            rect.parentField = old.parentField;
            if (old.parentField != null) old.parentField.children[old.parentField.children.IndexOf(old)] = rect;
            rect.children.AddRange(old.children);
            foreach (Transform child in rect.children) child.parentField = rect;
            components[0] = rect;
            return rect;
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t && !c.destroyed) return t; return default(T); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            return Engine.AllComponents(Engine.Tree(this).Where(g => includeInactive || g.activeInHierarchy)).OfType<T>().ToArray();
        }
        public T GetComponentInParent<T>() {
            for (Transform t = transform; t != null; t = t.parentField) { T found = t.gameObject.GetComponent<T>(); if (found != null) return found; }
            return default(T);
        }
    }

    public class Component : Object {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component {
        internal bool enabledField = true, awoken, started, enableSent;
        public bool enabled {
            get { return enabledField; }
            set {
                if (value == enabledField) return;
                enabledField = value;
                if (owner == null || !owner.activeInHierarchy) return;
                if (value) Engine.Wake(this); else Engine.Disable(this);
            }
        }
        public bool isActiveAndEnabled { get { return enabledField && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) {
            if (!gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            Engine.Advance(co);
            if (!co.finished) Engine.coroutines.Add(co);
            return co;
        }
        public void StopAllCoroutines() { foreach (Coroutine co in Engine.coroutines) if (co.owner == this) co.finished = true; }
    }

    public class Transform : Component, IEnumerable {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p, bool worldPositionStays) {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool was = owner.activeInHierarchy;
            if (parentField != null) parentField.children.Remove(this);
            parentField = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            Engine.ActiveChanged(owner, was);
        }

        public Vector3 lossyScale { get { return parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale); } }
        public Quaternion rotation {
            get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
            set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }
        public Vector3 position {
            get { return parentField == null ? localPosition : parentField.position + parentField.rotation * Vector3.Scale(parentField.lossyScale, localPosition); }
            set {
                if (parentField == null) { localPosition = value; return; }
                Vector3 local = Quaternion.Inverse(parentField.rotation) * (value - parentField.position);
                Vector3 s = parentField.lossyScale;
                localPosition = new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
            }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
        /// <summary>
        /// This is just the x and y of localPosition, because the stub has no anchors or pivot;
        /// Unity measures anchoredPosition from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public class AsyncOperation : YieldInstruction {
        internal Func<bool> done = () => true;
        public bool isDone { get { return done(); } }
    }
    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal int waitFrame;
        internal bool finished;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at FrameInterval and has no setter, whereas Unity lets scripts set fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get { return Engine.FrameInterval; } }
        public static int frameCount { get; internal set; }
    }

    /// <summary>The host's side of the stand-in: runs frames, resets the world, registers scenes.</summary>
    public static class Engine {
        public const float FrameInterval = 0.02f;
        public static readonly List<string> Logs = new List<string>();
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object target, float at)> pendingDestroys = new List<(Object, float)>();
        internal static readonly List<Action> later = new List<Action>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static event Action Resetting;
        internal static bool loadingTemplate;
        internal static string pendingScene;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        /// <summary>Runs one frame now: Start, FixedUpdate, physics, Update, coroutines, end of frame, destroys.</summary>
        public static void Frame() {
            float now = (float)clock.Elapsed.TotalSeconds;
            // deltaTime is the real gap between frames with no upper limit, whereas Unity clamps
            // it to Time.maximumDeltaTime.
            Time.deltaTime = Time.frameCount == 0 ? FrameInterval : now - Time.time;
            Time.time = now;
            Time.frameCount++;
            Input.BeginFrame();
            foreach (Action action in Take(later)) action();
            foreach (Behaviour b in LiveBehaviours()) {
                if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            // FixedUpdate and the physics step run exactly once per frame here, whereas Unity runs
            // them zero or more times per frame to keep a fixed timestep.
            foreach (Behaviour b in LiveBehaviours()) if (b.started && b.isActiveAndEnabled) Send(b, "FixedUpdate");
            Physics.Step();
            foreach (Behaviour b in LiveBehaviours()) if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            foreach (Coroutine co in coroutines.ToList()) if (!co.finished && !(co.waitingFor is WaitForEndOfFrame) && Ready(co)) Advance(co);
            foreach (Coroutine co in coroutines.ToList()) if (!co.finished && co.waitingFor is WaitForEndOfFrame && co.waitFrame <= Time.frameCount) Advance(co);
            coroutines.RemoveAll(co => co.finished);
            foreach (var pending in pendingDestroys.Where(p => p.at <= Time.time).ToList()) { pendingDestroys.Remove(pending); DestroyNow(pending.target); }
            if (pendingScene != null) LoadPendingScene();
        }

        /// <summary>Runs frames in real time, one every FrameInterval, for the given seconds.</summary>
        public static void RunFor(float seconds) { RunUntil(() => false, seconds); }

        /// <summary>Runs frames in real time until the condition holds (true) or the time is up (false).</summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds) {
            double end = clock.Elapsed.TotalSeconds + timeoutSeconds;
            while (clock.Elapsed.TotalSeconds < end) {
                double next = clock.Elapsed.TotalSeconds + FrameInterval;
                Frame();
                if (condition()) return true;
                double wait = next - clock.Elapsed.TotalSeconds;
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            return condition();
        }

        /// <summary>Destroys every object of the scene at once and forgets what the loop was waiting for.</summary>
        public static void Reset() {
            ClearScene("Scene");
            later.Clear(); Logs.Clear();
            pendingScene = null;
            Time.time = (float)clock.Elapsed.TotalSeconds;
            Input.Clear();
            Physics.Clear();
            Resetting?.Invoke();
        }

        internal static void Later(Action action) { later.Add(action); }

        static List<T> Take<T>(List<T> list) { List<T> copy = list.ToList(); list.Clear(); return copy; }

        internal static IEnumerable<GameObject> Tree(GameObject root) {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject go in Tree(child.gameObject)) yield return go;
        }

        internal static IEnumerable<Component> AllComponents(IEnumerable<GameObject> objects) {
            return objects.ToList().SelectMany(g => g.components.Where(c => !c.destroyed).ToList());
        }

        static List<Behaviour> LiveBehaviours() {
            return AllComponents(sceneObjects.Where(g => g.activeInHierarchy)).OfType<Behaviour>().ToList();
        }

        internal static void ActiveChanged(GameObject go, bool wasActive) {
            bool now = go.activeInHierarchy;
            if (!wasActive && now) ActivateTree(go);
            else if (wasActive && !now) DeactivateTree(go, true);
        }

        static void ActivateTree(GameObject go) {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) if (!c.destroyed) Wake(c);
            foreach (Transform child in go.transform.children.ToList()) ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go, bool root) {
            if (!root && !go.activeSelf) return;
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList()) Disable(b);
            foreach (Transform child in go.transform.children.ToList()) DeactivateTree(child.gameObject, false);
        }

        internal static void Wake(Component c) {
            if (!(c is Behaviour b)) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabledField && !b.enableSent && !b.destroyed && b.owner.activeInHierarchy) { b.enableSent = true; Send(b, "OnEnable"); }
        }

        internal static void Disable(Behaviour b) {
            if (b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
            if (b is MonoBehaviour mb && !mb.owner.activeInHierarchy) mb.StopAllCoroutines();
        }

        /// <summary>Calls a message method (private or public, inherited too) as Unity does; exceptions are logged.</summary>
        internal static object Send(Component c, string message, params object[] args) {
            Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method)) {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[(type, message)] = method;
            }
            if (method == null) return null;
            try { return method.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); return null; }
        }

        static bool Ready(Coroutine co) {
            switch (co.waitingFor) {
                case null: return co.waitFrame < Time.frameCount;
                case WaitForSeconds _: return Time.time >= co.resumeAt;
                case Coroutine other: return other.finished;
                case AsyncOperation op: return op.isDone;
                default: return co.waitFrame < Time.frameCount;
            }
        }

        /// <summary>Runs a coroutine until its next wait; a yielded IEnumerator (WaitUntil, WWW too) runs nested.</summary>
        internal static void Advance(Coroutine co) {
            while (!co.finished) {
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.finished = true; return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e.ToString()); co.finished = true; return; }
                if (!more) { co.stack.Pop(); co.finished = co.stack.Count == 0; continue; }
                object current = top.Current;
                if (current is IEnumerator nested && nested != top) { co.stack.Push(nested); continue; }
                co.waitingFor = current;
                co.waitFrame = Time.frameCount;
                if (current is WaitForSeconds wait) co.resumeAt = Time.time + wait.seconds;
                return;
            }
        }

        /// <summary>
        /// No OnDestroy message is sent here, unlike Unity, which calls OnDestroy on each destroyed
        /// behaviour that had been awoken.
        /// </summary>
        internal static void DestroyNow(Object target) {
            if (ReferenceEquals(target, null) || target.destroyed) return;
            if (target is GameObject go) {
                if (go.activeInHierarchy) DeactivateTree(go, true);
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                sceneObjects.Remove(go);
            } else if (target is Component c && !(c is Transform)) {
                if (c is Behaviour b) { Disable(b); if (b is MonoBehaviour mb) mb.StopAllCoroutines(); }
                c.owner.components.Remove(c);
                c.destroyed = true;
            } else {
                target.destroyed = true;
            }
        }

        static void LoadPendingScene() {
            string name = pendingScene;
            pendingScene = null;
            if (!sceneBuilders.TryGetValue(name, out Action build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no scene of that name was registered."); return; }
            ClearScene(name);
            build();
        }

        /// <summary>Destroys every object of the scene at once, drops what its coroutines and destroys waited for, and names the active scene.</summary>
        static void ClearScene(string activeScene) {
            foreach (GameObject go in sceneObjects.Where(g => g.transform.parentField == null).ToList()) DestroyNow(go);
            coroutines.Clear();
            pendingDestroys.Clear();
            SceneManagement.SceneManager.active = activeScene;
        }
    }
}
