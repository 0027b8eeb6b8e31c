// Stand-in for the Unity player (4.x): the frame loop, scene loading, prefabs, time, input, screen,
// application and PlayerPrefs. Player holds the few members the host needs beyond Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        // ---- What the host uses ----

        /// <summary>Every line a person would see or hear, in order; each is also written to standard output.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Set by Application.Quit; the host's loop ends on it.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Runs make with every object it creates kept out of the scene, and returns the prefab.</summary>
        public static GameObject Prefab(Func<GameObject> make)
        {
            int first = objects.Count;
            making_prefab = true;
            try
            {
                GameObject root = make();
                for (int i = first; i < objects.Count; i++) objects[i].prefab = true;
                return root;
            }
            finally { making_prefab = false; }
        }

        public static void SetScreen(int width, int height, float dpi) { Screen.width = width; Screen.height = height; Screen.dpi = dpi; }

        public static void SetLayer(int layer, string name) { layers[name] = layer; }

        /// <summary>The file PlayerPrefs live in; setting it reads what an earlier run wrote.</summary>
        public static string PrefsFile { get { return PlayerPrefs.file; } set { PlayerPrefs.Load(value); } }

        /// <summary>The mouse position, the left button and the keys held for the next frame.</summary>
        public static void SetInput(Vector3 mouse, bool button, params KeyCode[] keys)
        {
            Input.mousePosition = mouse;
            Input.button = button;
            Input.keys = new HashSet<KeyCode>(keys);
        }

        /// <summary>Unloads everything, prefabs included, and clears time, tweens, log and quit.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); scenes.Clear(); layers.Clear(); invokes.Clear(); next_frame.Clear(); end_of_frame.Clear(); destroys.Clear();
            Go.tweens.Clear();
            frames = 0; pending_load = null; building = false; QuitRequested = false; Log.Clear();
            SetInput(Vector3.zero, false);
            Input.Advance();
        }

        public static void Frame()
        {
            frames++;
            foreach (MonoBehaviour b in Behaviours())
                if (Runs(b) && !b.started) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && Runs(b)) Send(b, "Update");
            Go.Update(Time.deltaTime);
            RunInvokes();
            Coroutine[] cos = next_frame.ToArray(); next_frame.Clear();
            foreach (Coroutine co in cos) if (Runs(co.owner)) Step(co);
            foreach (NavMeshAgent agent in SceneComponents(typeof(NavMeshAgent)).ToArray())
                if (!agent.destroyed && agent.enabled) agent.Move(Time.deltaTime);
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && Runs(b)) Send(b, "LateUpdate");
            cos = end_of_frame.ToArray(); end_of_frame.Clear();
            foreach (Coroutine co in cos) if (Runs(co.owner)) Step(co);
            foreach (KeyValuePair<Object, double> d in new List<KeyValuePair<Object, double>>(destroys))
                if (d.Value <= Time.time + 1e-4) { destroys.Remove(d); DestroyNow(d.Key); }
            if (pending_load != null) { string name = pending_load; pending_load = null; Load(name); }
            Input.Advance();
        }

        // ---- The engine's own bookkeeping ----

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<Tuple<MonoBehaviour, string, double>> invokes = new List<Tuple<MonoBehaviour, string, double>>();
        static readonly List<Coroutine> next_frame = new List<Coroutine>();
        static readonly List<Coroutine> end_of_frame = new List<Coroutine>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static bool making_prefab;
        static bool building;
        static string pending_load;
        internal static long frames;

        internal static void Print(string line)
        {
            Log.Add(line);
            System.Console.WriteLine(line);
        }

        internal static void Register(GameObject go)
        {
            go.prefab = making_prefab;
            objects.Add(go);
        }

        // An object gets messages only in the scene, and not while the scene is being built.
        internal static bool Live(GameObject go) { return !go.prefab && !go.destroyed && !building; }

        static bool Runs(MonoBehaviour b) { return b != null && b.enabled && b.awake && b.gameObject.activeInHierarchy; }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray()) if (!go.prefab && !go.destroyed) yield return go;
        }

        internal static List<Component> SceneComponents(Type type)
        {
            List<Component> found = new List<Component>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            return found;
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (Component c in SceneComponents(typeof(MonoBehaviour))) all.Add((MonoBehaviour)c);
            return all;
        }

        internal static IEnumerable<GameObject> Tree(GameObject root, bool includeInactive)
        {
            if (!includeInactive && !root.activeInHierarchy) yield break;
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                if (includeInactive || child.gameObject.activeSelf)
                    foreach (GameObject go in Tree(child.gameObject, includeInactive)) yield return go;
        }

        // A message is found by name on the most derived class that declares it, private or public.
        internal static bool Send(MonoBehaviour b, string message)
        {
            Tuple<Type, string> key = Tuple.Create(b.GetType(), message);
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            if (method == null) return false;
            // A message method's return value is dropped, so a Start or other message written as
            // an IEnumerator never runs its body here; Unity runs such a Start as a coroutine.
            try { method.Invoke(b, null); }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a script is reported and the frame goes on.
                Print("error: " + b.GetType().Name + "." + message + ": " + e.InnerException);
            }
            return true;
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awake) { b.awake = true; Send(b, "Awake"); }
            if (b.enabled && !b.on_enabled && !b.destroyed && b.gameObject.activeInHierarchy) { b.on_enabled = true; Send(b, "OnEnable"); }
        }

        static void WakeObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && go.activeInHierarchy && !c.destroyed) Wake((MonoBehaviour)c);
        }

        internal static void WakeTree(GameObject root)
        {
            foreach (GameObject go in Tree(root, false)) WakeObject(go);
        }

        internal static void SleepTree(GameObject root)
        {
            foreach (GameObject go in Tree(root, true))
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.on_enabled && !b.gameObject.activeInHierarchy) { b.on_enabled = false; Send(b, "OnDisable"); }
                }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (!Live(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.on_enabled) { b.on_enabled = false; Send(b, "OnDisable"); }
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float delay)
        {
            invokes.Add(Tuple.Create(b, method, (double)Time.time + delay));
        }

        static void RunInvokes()
        {
            List<Tuple<MonoBehaviour, string, double>> due = invokes.FindAll(i => i.Item3 <= Time.time + 1e-4);
            due.Sort((a, b) => a.Item3.CompareTo(b.Item3));
            foreach (Tuple<MonoBehaviour, string, double> i in due)
            {
                invokes.Remove(i);
                if (!i.Item1.destroyed) Send(i.Item1, i.Item2);
            }
        }

        internal static void Step(Coroutine co)
        {
            if (!co.routine.MoveNext()) return;
            // Whatever is yielded other than WaitForEndOfFrame, WaitForSeconds included, resumes
            // the routine on the next frame; Unity holds it until the wait is over.
            if (co.routine.Current is WaitForEndOfFrame) end_of_frame.Add(co); else next_frame.Add(co);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if ((object)obj != null) destroys.Add(new KeyValuePair<Object, double>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null) { DestroyComponent((Component)obj); return; }
            List<GameObject> tree = new List<GameObject>(Tree(go, true));
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.on_enabled) { b.on_enabled = false; Send(b, "OnDisable"); }
                }
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.awake) Send(b, "OnDestroy");
                    c.destroyed = true;
                }
            go.transform.SetParentLocal(null);
            foreach (GameObject g in tree) { g.destroyed = true; objects.Remove(g); }
            invokes.RemoveAll(i => i.Item1.destroyed);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && b.on_enabled) { b.on_enabled = false; Send(b, "OnDisable"); }
            if (b != null && b.awake) Send(b, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        internal static void LoadLevel(string name)
        {
            if (!scenes.ContainsKey(name)) { Print("error: Level '" + name + "' couldn't be loaded because it is not in the build"); return; }
            pending_load = name;
        }

        static void Load(string name)
        {
            foreach (GameObject go in SceneObjects())
                if (go.transform.parent == null && !go.keep) DestroyNow(go);
            Print("scene: " + name);
            int first = objects.Count;
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first).ToArray())
                if (!go.prefab && !go.destroyed && go.activeInHierarchy) WakeObject(go);
        }

        // Instantiate: the whole hierarchy is copied, and fields that point inside it point at the copies.
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> made = new List<GameObject>();
            bool was_prefab = making_prefab;
            making_prefab = false;
            GameObject copy = CloneTree(original, null, map, made);
            making_prefab = was_prefab;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            if (Live(copy)) foreach (GameObject go in made) if (go.activeInHierarchy) WakeObject(go);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject copy = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
            made.Add(copy);
            copy.layer = src.layer; copy.tag = src.tag;
            copy.SetActive(src.activeSelf);
            Transform t = copy.transform;
            t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
            t.SetParentLocal(parent);
            map[src] = copy; map[src.transform] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType());
                nc.go = copy;
                copy.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, t, map, made);
            return copy;
        }

        // Every field is copied (the game's prefabs never wake, so their private fields hold their
        // first values); [NonSerialized] engine state is left to start afresh.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(to, MapValue(f.GetValue(from), map));
            if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Array a = value as Array;
            if (a != null)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i != a.Length; i++) na.SetValue(MapValue(a.GetValue(i), map), i);
                return na;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList nl = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) nl.Add(MapValue(item, map));
                return nl;
            }
            return value;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly a sixtieth of a second, so time is the frame count over 60
        /// (120 frames give 2.0); Unity measures the real time each frame takes.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return (float)(Player.frames / 60.0); } }
    }

    /// <summary>
    /// Only these two key codes exist here; Unity's KeyCode names every key and button.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static bool button, previous_button;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), previous_keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 is tracked, so the right and middle buttons always read as not pressed
        /// here, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button_id) { return button_id == 0 && button; }
        public static bool GetMouseButtonDown(int button_id) { return button_id == 0 && button && !previous_button; }
        public static bool GetMouseButtonUp(int button_id) { return button_id == 0 && !button && previous_button; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !previous_keys.Contains(key); }

        internal static void Advance()
        {
            previous_button = button;
            previous_keys = new HashSet<KeyCode>(keys);
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
        public static float dpi { get; internal set; }
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Stored but never read: frames keep their fixed sixtieth of a second whatever is set,
        /// while Unity uses the value to pace its frames.
        /// </summary>
        public static int targetFrameRate { get; set; }

        public static void LoadLevel(string name) { Player.LoadLevel(name); }
        /// <summary>
        /// Nothing is opened: the URL is only printed and logged, while Unity hands it to the
        /// system to open.
        /// </summary>
        public static void OpenURL(string url) { Player.Print("URL: " + url); }

        public static void Quit()
        {
            // Quitting only prints and raises QuitRequested, and nothing stops until the host's
            // loop sees the flag, unlike Unity, which closes the player.
            Player.Print("quit");
            Player.QuitRequested = true;
        }
    }

    public static class PlayerPrefs
    {
        internal static string file;
        /// <summary>
        /// Only integers are kept; Unity's PlayerPrefs also holds floats and strings.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        internal static void Load(string path)
        {
            file = path;
            ints.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.LastIndexOf('=');
                if (eq > 0) ints[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
            }
        }

        static void Write()
        {
            if (file == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in ints) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(file, lines);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Each change is written to the file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value) { ints[key] = value; Write(); }

        public static void DeleteAll() { ints.Clear(); Write(); }
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            int layer;
            // Only names given through Player.SetLayer are known, so even a built-in name such as
            // Default gives -1 here, while Unity returns that layer's number.
            return Player.layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }
}
