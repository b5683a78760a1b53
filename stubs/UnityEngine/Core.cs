// Stand-in for the Unity engine's core: objects, components, the player loop, scenes, prefabs,
// input and the application. Plain: only what the game's scripts, the example and the tests call.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        public string name
        {
            get => this is Component c ? ((Object)c.gameObject).objectName : objectName;
            set { if (this is Component c) ((Object)c.gameObject).objectName = value; else objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name; Unity's ToString adds the type in parentheses after the name.
        /// </summary>
        public override string ToString() => name;

        // GameObjects only: the game instantiates nothing else. Awake already sees the given position.
        public static T Instantiate<T>(T original) where T : Object
        {
            // A Component passed here fails the cast and throws, whereas Unity clones the
            // component's whole GameObject and returns the copy's matching component.
            Transform t = ((GameObject)(object)original).transform;
            return Instantiate(original, t.position, t.rotation);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)(object)EngineHost.InstantiateBeforeWake((GameObject)(object)original, position, rotation, null);
        public static void Destroy(Object obj)
        {
            if (obj != null) EngineHost.pendingDestroy.Add(obj);
        }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object => Live<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Live<T>().ToArray();

        internal static IEnumerable<T> Live<T>()
        {
            foreach (GameObject go in EngineHost.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (!c.destroyed && c is T t) yield return t;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute { }

    internal static class SerializedFields
    {
        static readonly Dictionary<System.Type, FieldInfo[]> Cache = new Dictionary<System.Type, FieldInfo[]>();

        internal static IEnumerable<FieldInfo> Of(System.Type type)
        {
            if (Cache.TryGetValue(type, out FieldInfo[] found)) return found;
            var fields = new List<FieldInfo>();
            for (System.Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(System.NonSerializedAttribute))
                        && !typeof(System.Delegate).IsAssignableFrom(f.FieldType))
                        fields.Add(f);
            return Cache[type] = fields.ToArray();
        }

        static bool IsSerializableClass(System.Type t) =>
            t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(System.SerializableAttribute), false) && t != typeof(string);

        static bool IsList(System.Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // Unity's deserialisation never leaves a serialized string, list, array or serializable class null.
        internal static void FillDefaults(object target, int depth = 0)
        {
            // Serializable classes nested deeper than eight levels are left null here; Unity's
            // serialization goes down to ten levels.
            if (depth > 7) return;
            foreach (FieldInfo f in Of(target.GetType()))
            {
                System.Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = System.Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t) || IsSerializableClass(t)) value = System.Activator.CreateInstance(t, true);
                    else continue;
                    f.SetValue(target, value);
                }
                if (IsSerializableClass(t)) FillDefaults(value, depth + 1);
            }
        }

        // Copies a serialized value as Unity's Instantiate does; references into the copied hierarchy follow the map.
        internal static object Copy(object value, System.Type t, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (t.IsValueType || value is string) return value;
            if (t.IsArray)
            {
                var source = (System.Array)value;
                var array = System.Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) array.SetValue(Copy(source.GetValue(i), t.GetElementType(), map), i);
                return array;
            }
            if (IsList(t))
            {
                var list = (IList)System.Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(Copy(item, t.GetGenericArguments()[0], map));
                return list;
            }
            if (!IsSerializableClass(t)) return null;
            object copy = System.Activator.CreateInstance(t, true);
            CopyFields(value, copy, map);
            return copy;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Of(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab, kept;
        bool active = true;
        public int layer;
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object", params System.Type[] components)
        {
            this.name = name;
            transform = new Transform { go = this };
            this.components.Add(transform);
            EngineHost.objects.Add(this);
            foreach (System.Type t in components) AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (destroyed || value == active) return;
            bool was = activeInHierarchy;
            active = value;
            if (isPrefab || EngineHost.building) return;
            if (!was && activeInHierarchy) EngineHost.WakeTree(this);
            else if (was && !activeInHierarchy) EngineHost.SleepTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(System.Type type)
        {
            var c = (Component)System.Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            SerializedFields.FillDefaults(c);
            if (!isPrefab && !EngineHost.building && activeInHierarchy && c is MonoBehaviour mb) EngineHost.Activate(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (!c.destroyed && c is T t) return t;
            return default;
        }
        public Component GetComponent(System.Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isPrefab) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        internal void Send(string message, params object[] args)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) EngineHost.Call(mb, message, args);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy && !go.isPrefab)
                {
                    if (value) EngineHost.Activate(mb); else EngineHost.Deactivate(mb);
                }
            }
        }
        public bool isActiveAndEnabled => this != null && isEnabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even on an inactive or destroyed object, and Step drops such a coroutine on
            // its next frame; Unity refuses to start a coroutine on an inactive GameObject and
            // logs an error.
            var c = new Coroutine { routine = routine, owner = this };
            if (EngineHost.Advance(c)) EngineHost.coroutines.Add(c);
            return c;
        }
    }

    public sealed class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform is null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position), scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (newParent != null && newParent.gameObject.isPrefab && !gameObject.isPrefab) EngineHost.MakePrefab(gameObject);
            if (!worldPositionStays) return;
            position = worldPosition;
            rotation = worldRotation;
            Vector3 parentScale = newParent is null ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float resumeAt;
        internal int yieldedFrame;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector2 scroll;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key) || down.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis that was never set reads 0 here; Unity throws when the axis name is not set up
        /// in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static Vector2 mouseScrollDelta => scroll;
    }

    public static class Application
    {
        /// <summary>
        /// Version, company and product name are fixed here; Unity reads them from the project's
        /// Player Settings.
        /// </summary>
        public static string version => "1.0";
        public static string companyName => "DefaultCompany";
        public static string productName => "Game";
        /// <summary>
        /// Stored but never read; Step advances by whatever deltaTime the host gives it, whereas
        /// Unity paces frames to this value.
        /// </summary>
        public static int targetFrameRate = -1;
        public static string persistentDataPath
        {
            get
            {
                // Always uses the Linux layout (XDG_CONFIG_HOME, or .config in the user's home) on
                // every platform; Unity picks a different folder on each platform.
                string config = System.Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                if (string.IsNullOrEmpty(config))
                    config = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".config");
                return config + "/unity3d/" + companyName + "/" + productName;
            }
        }
        public static string streamingAssetsPath => Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Only sets a flag that Run checks between frames; Unity ends the player instead.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // An unknown path asked for as a GameObject yields a new empty prefab, cached under
            // that path; other types give null. Unity returns null for any path without an asset.
            if (!EngineHost.prefabs.TryGetValue(path, out GameObject prefab) && typeof(T) == typeof(GameObject))
                EngineHost.prefabs[path] = prefab = EngineHost.NewPrefab(Path.GetFileName(path));
            return prefab as T;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Log.Add(message?.ToString());
        public static void LogException(System.Exception exception) => Log("Exception: " + exception);
        /// <summary>
        /// Draws nothing; Unity shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
    }

    namespace SceneManagement
    {
        public struct Scene
        {
            public int buildIndex;
        }
        public static class SceneManager
        {
            public static void LoadScene(int sceneBuildIndex) => EngineHost.pendingScene = sceneBuildIndex;
            public static Scene GetActiveScene() => new Scene { buildIndex = EngineHost.activeScene };
        }
    }

    // The host's side of the engine: what Unity's player does around the scripts. Never called by the game.
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<int, System.Action> scenes = new Dictionary<int, System.Action>();
        static readonly Dictionary<(System.Type, string, int), MethodInfo> messages = new Dictionary<(System.Type, string, int), MethodInfo>();
        internal static int activeScene = -1, pendingScene = -1;
        internal static bool building, inFrame;

        public static bool QuitRequested { get; internal set; }
        public static readonly List<string> Log = new List<string>();
        public static event System.Action OnReset;
        public static event System.Action AfterUpdate;
        public static int CallFrame => inFrame ? Time.frameCount : Time.frameCount + 1;

        public static void Reset()
        {
            foreach (GameObject go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); pendingDestroy.Clear(); coroutines.Clear(); scenes.Clear(); prefabs.Clear(); Log.Clear();
            activeScene = pendingScene = -1;
            QuitRequested = building = inFrame = false;
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Input.down.Clear(); Input.held.Clear(); Input.axes.Clear(); Input.scroll = Vector2.zero;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            OnReset?.Invoke();
        }

        public static void RegisterScene(int buildIndex, System.Action build) => scenes[buildIndex] = build;
        public static void RegisterPrefab(string path, GameObject prefab) { MakePrefab(prefab); prefabs[path] = prefab; }

        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name);
            MakePrefab(go);
            return go;
        }
        internal static void MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
        }

        public static void Press(KeyCode key) => Input.down.Add(key);
        public static void Hold(KeyCode key) => Input.held.Add(key);
        public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;
        public static void Scroll(Vector2 delta) => Input.scroll = delta;

        public static void LoadScene(int buildIndex)
        {
            Load(buildIndex);
            FlushDestroy();
        }

        static void Load(int buildIndex)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent is null && !go.kept) DestroyTree(go);
            activeScene = buildIndex;
            int first = objects.Count;
            building = true;
            try { scenes[buildIndex](); }
            finally { building = false; }
            foreach (GameObject go in objects.Skip(first).ToArray())
                if (go.transform.parent is null) WakeTree(go);
        }

        public static void Step(float deltaTime = 1f / 60f)
        {
            inFrame = true;
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // A frame sends Start, Update, coroutines and LateUpdate but never FixedUpdate, which
            // Unity's player loop calls at its fixed time step.
            List<MonoBehaviour> running = Running();
            foreach (MonoBehaviour mb in running)
                if (!mb.started && Alive(mb)) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in running)
                if (Alive(mb)) Call(mb, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (c.yieldedFrame < Time.frameCount && Time.time >= c.resumeAt && !Advance(c)) coroutines.Remove(c);
            }
            AfterUpdate?.Invoke();
            foreach (MonoBehaviour mb in Running())
                if (mb.started) Call(mb, "LateUpdate");
            FlushDestroy();
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                Load(scene);
                FlushDestroy();
            }
            // Keys given to Hold count as held for the next Step only, unlike Unity, where GetKey
            // stays true until the key is released.
            Input.down.Clear(); Input.held.Clear(); Input.scroll = Vector2.zero;
            inFrame = false;
        }

        // Runs frames until the application asks to quit or the time is up, then sends OnApplicationQuit.
        public static void Run(int scene, float maxSeconds, float deltaTime = 1f / 60f)
        {
            LoadScene(scene);
            while (!QuitRequested && Time.time < maxSeconds) Step(deltaTime);
            if (QuitRequested) foreach (MonoBehaviour mb in Running()) Call(mb, "OnApplicationQuit");
        }

        // Lets play go on behind a quit request that was already made, so that a later one can be seen.
        public static void ClearQuitRequest() => QuitRequested = false;

        public static void Pause(bool pause)
        {
            foreach (MonoBehaviour mb in Running()) Call(mb, "OnApplicationPause", pause);
        }

        public static GameObject InstantiateBeforeWake(GameObject original, Vector3 position, Quaternion rotation, System.Action<GameObject> beforeWake)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (!(pair.Key is Component from) || from is Transform) continue;
                if (from is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
                SerializedFields.CopyFields(from, pair.Value, map);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            beforeWake?.Invoke(copy);
            if (!building && copy.activeInHierarchy) WakeTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { layer = original.layer, tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                var clone = (Component)System.Activator.CreateInstance(c.GetType(), true);
                clone.go = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in original.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static bool Alive(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Running()
        {
            var running = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour mb && mb.awoken && Alive(mb)) running.Add(mb);
            return running;
        }

        internal static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            for (int i = 0; i < go.components.Count; i++)
                if (go.components[i] is MonoBehaviour mb) Activate(mb);
            foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
        }

        internal static void SleepTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb) Deactivate(mb);
            foreach (Transform child in go.transform.children.ToArray()) SleepTree(child.gameObject);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.live = true; Call(mb, "OnEnable"); }
        }

        internal static void Deactivate(MonoBehaviour mb)
        {
            if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
        }

        internal static bool Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) return false;
            }
            catch (System.Exception e) { Debug.LogException(e); return false; }
            c.yieldedFrame = inFrame ? Time.frameCount : Time.frameCount + 1;
            // Any yield other than WaitForSeconds, including another Coroutine, waits a single
            // frame; Unity waits for a yielded Coroutine to finish.
            c.resumeAt = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return true;
        }

        static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    if (o is GameObject go) DestroyTree(go);
                    else if (o is Component c && !c.destroyed) DestroyComponent(c);
                }
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            SleepTree(go); // as Unity: every OnDisable of the tree before any component goes
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            go.transform.parentTransform?.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                coroutines.RemoveAll(r => r.owner == mb);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        // Sends a message as Unity does: found by name, public or private; an exception is logged and play goes on.
        internal static void Call(MonoBehaviour mb, string message, params object[] args)
        {
            System.Type type = mb.GetType();
            var key = (type, message, args.Length);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (System.Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            if (method == null) return;
            try
            {
                if (method.Invoke(mb, args) is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}
