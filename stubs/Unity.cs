// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), which is
// not on these machines: the members the game's scripts call, doing the work they rely on, and
// PlayerLoop, a small player loop that a host drives with steps of 0.02 s, taps and scene builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, Object has no == overload here, so a destroyed object or component still
    /// compares unequal to null; only the internal destroyed flag marks it.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal Object Shallow() { return (Object)MemberwiseClone(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject can be copied in this stub: a Component passed in fails the cast,
            // where Unity would clone the component's whole GameObject. The copy also keeps the
            // original's name, where Unity appends "(Clone)".
            return (T)(Object)PlayerLoop.Copy((GameObject)(Object)original);
        }

        /// <summary>
        /// Only a GameObject is accepted here, so destroying a single component throws a cast error
        /// instead of removing that component as Unity does.
        /// </summary>
        public static void Destroy(Object obj) { PlayerLoop.destroys.Add((GameObject)obj); }

        /// <summary>
        /// A component fails the cast here, where Unity keeps the component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { PlayerLoop.kept.Add((GameObject)target); }

        public static T FindObjectOfType<T>() where T : Object
        {
            return PlayerLoop.SceneObjects().Where(go => go.activeInHierarchy)
                .Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.roots.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Active and in the scene, so messages reach it; a registered prefab never is.</summary>
        internal bool Live
        {
            get
            {
                Transform root = transform;
                while (root.parent != null) root = root.parent;
                return activeInHierarchy && PlayerLoop.roots.Contains(root.gameObject);
            }
        }

        public void SetActive(bool value)
        {
            bool was = Live;
            // Deactivating calls no OnDisable in this stub, unlike Unity; only a change to live
            // calls Awake and OnEnable.
            activeSelf = value;
            if (!was && Live) PlayerLoop.Activate(this);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            if (transform != null && Live && component is MonoBehaviour behaviour) PlayerLoop.Wake(behaviour);
            return component;
        }

        public static GameObject Find(string name)
        {
            // Matches the exact name only; Unity's Find also takes a path with slashes.
            return PlayerLoop.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub: changing it calls neither OnEnable nor OnDisable, as setting
        /// Unity's enabled property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.timers.Add(new PlayerLoop.Timer { owner = this, name = methodName, due = PlayerLoop.time + time });
        }

        public void StartCoroutine(string methodName)
        {
            PlayerLoop.Resume(new PlayerLoop.Timer { owner = this, name = methodName, routine = (IEnumerator)PlayerLoop.Call(this, methodName) });
        }

        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.Resume(new PlayerLoop.Timer { owner = this, routine = routine });
        }

        public void StopCoroutine(string methodName)
        {
            PlayerLoop.timers.RemoveAll(t => t.owner == this && t.routine != null && t.name == methodName);
        }
    }

    public sealed class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        internal Vector3 eulerAngles;
        public Vector3 localPosition;
        public Transform parent { get; internal set; }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p)
        {
            bool was = gameObject.Live;
            if (parent == null) PlayerLoop.roots.Remove(gameObject); else parent.children.Remove(this);
            // The local position is left as it is, whereas Unity's SetParent keeps the world
            // position by default and so changes the local one.
            parent = p;
            if (p == null) PlayerLoop.roots.Add(gameObject); else p.children.Add(this);
            if (!was && gameObject.Live) PlayerLoop.Activate(gameObject);
        }

        public void Rotate(Vector3 eulers)
        {
            // Adds the angles per axis with no wrap into 0 to 360, unlike Unity, which composes
            // the rotation in local space.
            eulerAngles = new Vector3(eulerAngles.x + eulers.x, eulerAngles.y + eulers.y, eulerAngles.z + eulers.z);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Draws nothing; keeps the last trigger set, which a host may show.</summary>
    public class Animator : Behaviour
    {
        public bool applyRootMotion;
        public string trigger;
        public void SetTrigger(string name) { trigger = name; }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Empty here, where Unity plays the default clip.
        /// </summary>
        public void Play() { }
    }

    public class BoxCollider2D : Behaviour { }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class AudioClip : Object { }

    /// <summary>Plays a clip as a log line.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() { Debug.Log("Sound: " + clip.name); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TilesGame");

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            // Unity's persistentDataPath has no setter; this one lets a host move the folder, and
            // the getter creates the folder on each read.
            set { dataPath = value; }
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// Public properties are written too here, which Unity's JsonUtility skips, as it writes
        /// only serializable fields.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            assets.TryGetValue(path, out Object asset);
            return asset as T;
        }

        /// <summary>For a host: makes a root object an asset under path, outside every scene.</summary>
        public static void Register(string path, GameObject asset)
        {
            PlayerLoop.roots.Remove(asset);
            assets[path] = asset;
        }
    }

    /// <summary>The engine's loop, driven by a host: steps of time, taps and the scene builders.</summary>
    public static class PlayerLoop
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator routine;
            public double due;
        }

        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<GameObject> kept = new List<GameObject>();
        internal static List<GameObject> destroys = new List<GameObject>();
        internal static List<Timer> timers = new List<Timer>();
        internal static double time;
        internal static string activeScene, nextScene;
        const double Epsilon = 1e-6;

        /// <summary>One step of 0.02 s: Start, FixedUpdate, due Invokes and coroutines, then Destroys and the scene load.</summary>
        public static void Step()
        {
            time += 0.02;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started) Call(b, "FixedUpdate");
            foreach (Timer t in timers.ToList())
            {
                if (!timers.Contains(t)) continue;
                if (t.routine != null && (t.owner.destroyed || !t.owner.gameObject.activeInHierarchy)) timers.Remove(t);
                else if (t.due > time + Epsilon) continue;
                else if (t.routine != null) Resume(t);
                else
                {
                    timers.Remove(t);
                    if (!t.owner.destroyed) Call(t.owner, t.name);
                }
            }
            foreach (GameObject go in destroys) Remove(go);
            destroys.Clear();
            if (nextScene != null)
            {
                activeScene = nextScene;
                nextScene = null;
                foreach (GameObject go in roots.Except(kept).ToList()) Remove(go);
                // A scene name not in Scenes throws here at the step's end, while Unity logs an
                // error at LoadScene and loads nothing.
                Scenes[activeScene]();
            }
        }

        public static void Run(float seconds)
        {
            for (double end = time + seconds - Epsilon; time < end;) Step();
        }

        /// <summary>A tap: OnMouseUp when the object is active and its BoxCollider2D enabled.</summary>
        public static void Tap(GameObject go)
        {
            BoxCollider2D collider = go.GetComponent<BoxCollider2D>();
            if (go.Live && collider != null && collider.enabled)
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Call(b, "OnMouseUp");
        }

        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> all = new List<GameObject>();
            void Walk(Transform t)
            {
                all.Add(t.gameObject);
                foreach (Transform child in t.children) Walk(child);
            }
            foreach (GameObject root in roots) Walk(root.transform);
            return all;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        /// <summary>Awake once, then OnEnable, for an object that became active in the scene and its active children.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Wake(b);
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled) Call(b, "OnEnable");
        }

        /// <summary>Calls a method without parameters at any access level, private ones of base classes
        /// included; an exception is logged, as Unity does.</summary>
        internal static object Call(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method == null) continue;
                try { return method.Invoke(target, null); }
                catch (TargetInvocationException e) { Debug.Log(e.InnerException); return null; }
            }
            return null;
        }

        /// <summary>Runs a coroutine to its next yield: WaitForSeconds resumes it after that time, anything else at the next step.</summary>
        internal static void Resume(Timer t)
        {
            bool more = false;
            try { more = t.routine.MoveNext(); }
            catch (Exception e) { Debug.Log(e); }
            timers.Remove(t);
            if (!more) return;
            t.due = time + ((t.routine.Current as WaitForSeconds)?.seconds ?? 0);
            timers.Add(t);
        }

        static void Remove(GameObject go)
        {
            if (go.transform.parent == null) roots.Remove(go); else go.transform.parent.children.Remove(go.transform);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>Copies a tree with its components and fields; a field or list element that refers
        /// into the tree points at the copy.</summary>
        internal static GameObject Copy(GameObject original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            void Collect(GameObject go)
            {
                map[go] = go.Shallow();
                foreach (Component c in go.components) map[c] = c.Shallow();
                foreach (Transform child in go.transform.children) Collect(child.gameObject);
            }
            Collect(original);
            foreach (object copy in map.Values)
                for (Type type = copy.GetType(); type != null; type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(copy);
                        if (value is IList list)
                        {
                            IList clone = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
                            for (int i = 0; i < clone.Count; i++)
                                if (clone[i] != null && map.TryGetValue(clone[i], out object item)) clone[i] = item;
                            field.SetValue(copy, clone);
                        }
                        else if (value != null && map.TryGetValue(value, out object mapped)) field.SetValue(copy, mapped);
                    }
            GameObject root = (GameObject)map[original];
            root.transform.parent = null;
            roots.Add(root);
            if (root.Live) Activate(root);
            return root;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The scene loads at the end of the step.</summary>
        public static void LoadScene(string sceneName) { PlayerLoop.nextScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = PlayerLoop.activeScene }; }
    }
}
