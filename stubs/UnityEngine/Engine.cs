/*
 * Stand-in for the Unity engine: the frame loop, the scene table, placeholders and the screen printout.
 * Its own API for the host (not Unity's):
 *   class SceneObjectSpec { string name; string tag; string[] scripts; List<SceneObjectSpec> children;
 *                           float[] position;     its local position (x, y[, z])
 *                           bool inactive;        built inactive (a panel that starts hidden)
 *                           Dictionary<string, JsonElement> values; }  "Script.field" -> its value, set before Awake
 *   static class Engine {
 *     float FixedDeltaTime = 0.02f;       game time of one frame (Time.deltaTime)
 *     int PlaceholderCount = 52;          entries of a placeholder list/array field (a deck of cards)
 *     Dictionary<string, List<SceneObjectSpec>> SceneTable;   scene name -> root objects
 *     string WebRoot;                     the web stand-in reads <WebRoot>/<host>/<path>
 *     Func<string, Type> ResolveType;     script type name -> Type (default: search the assemblies loaded beside the stand-in)
 *     bool IsGameServerHost(string host); "127.0.0.1" / "localhost"
 *     void LoadScene(string name);        build the scene now
 *     void Frame();                       run one frame
 *     void RunFor(float seconds);         frames until that much game time has passed
 *     event Action FrameStarted;          raised at the start of each frame
 *     void ClickGui(string label);        MenuBase.Button(label) is true in the next frame's OnGUI
 *     void MouseUp();                     Input.GetMouseButtonUp(0) is true in the next frame
 *     GameObject FindPath(string path);   a live object by "Root/Child/..." path ("Name#1": the second of that name)
 *     void Print(string line);            one screen line to Console.Out
 *   }
 * Also settable by the host: Application.version / identifier, Input.mousePosition, Screen.width / height,
 * Facebook.Unity.FB.StandInToken. A web path ending in "/" reads the file "index.html" in that folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class SceneObjectSpec
    {
        public string name;
        public string tag;
        public string[] scripts;
        public List<SceneObjectSpec> children;
        public float[] position;
        public bool inactive;
        public Dictionary<string, JsonElement> values;
    }

    public static class Engine
    {
        public static float FixedDeltaTime = 0.02f;
        public static int PlaceholderCount = 52;
        public static Dictionary<string, List<SceneObjectSpec>> SceneTable = new Dictionary<string, List<SceneObjectSpec>>();
        public static string WebRoot = ".";
        public static Func<string, Type> ResolveType = FindType;
        public static event Action FrameStarted;

        internal static double time;
        internal static int frame;
        internal static string sceneName = "";
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<InvokeTimer> timers = new List<InvokeTimer>();
        internal static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static HashSet<string> pendingClicks = new HashSet<string>(), clicks = new HashSet<string>();
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        internal static string pendingScene;
        internal static List<Component> building;
        static int placeholderDepth;
        static Dictionary<GameObject, List<GameObject>> placeholdersOf = new Dictionary<GameObject, List<GameObject>>();

        public static bool IsGameServerHost(string host) { return host == "127.0.0.1" || host == "localhost"; }

        public static void Print(string line) { Console.Out.WriteLine(line); }

        public static void ClickGui(string label) { pendingClicks.Add(label); }

        public static void MouseUp() { Input.upFrame = frame + 1; }

        public static void RunFor(float seconds)
        {
            double end = time + seconds;
            while (time < end - 0.0001f) Frame();
        }

        public static void Frame()
        {
            FrameStarted?.Invoke();
            frame++;
            // Game time moves by the fixed FixedDeltaTime each frame whatever the wall-clock time,
            // whereas Unity measures each frame's deltaTime.
            time += FixedDeltaTime;
            foreach (var mb in Behaviours())
                if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Send(mb, "Start"); }
            // Only Start, Update, OnGUI, coroutines, Invoke timers and triggers run each frame
            // here; FixedUpdate and LateUpdate are never sent, unlike Unity, which also calls
            // those.
            foreach (var mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
            foreach (var c in coroutines.ToList())
                if (!c.done && c.Ready()) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var t in timers.ToList())
            {
                if (!timers.Contains(t) || t.due > time + 0.0001f) continue;
                if (!t.owner) { timers.Remove(t); continue; }
                if (t.repeat > 0) t.due += t.repeat; else timers.Remove(t);
                Send(t.owner, t.method);
            }
            clicks = pendingClicks; pendingClicks = new HashSet<string>();
            // OnGUI runs once per frame, and labels clicked through ClickGui are seen only in this
            // call, while Unity calls OnGUI once per GUI event, several times a frame.
            foreach (var mb in Behaviours())
                if (mb.isActiveAndEnabled) Send(mb, "OnGUI");
            clicks.Clear();
            // Trigger messages come after Update and OnGUI, found by overlap at the end of the
            // frame; Unity sends them from its physics step before Update.
            Triggers();
            EndOfFrame();
        }

        static List<MonoBehaviour> Behaviours() { return components.OfType<MonoBehaviour>().ToList(); }

        static void Triggers()
        {
            var cols = components.OfType<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                    if (a.Overlaps(b)) now.Add((a, b));
                }
            foreach (var p in now)
                if (!contacts.Contains(p)) { SendAll(p.Item1.gameObject, "OnTriggerEnter2D", p.Item2); SendAll(p.Item2.gameObject, "OnTriggerEnter2D", p.Item1); }
            foreach (var p in contacts)
                if (!now.Contains(p) && p.Item1 && p.Item2) { SendAll(p.Item1.gameObject, "OnTriggerExit2D", p.Item2); SendAll(p.Item2.gameObject, "OnTriggerExit2D", p.Item1); }
            contacts = now;
        }

        static void EndOfFrame()
        {
            foreach (var d in destroys.Where(d => d.Value <= time + 0.0001f).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                foreach (Transform c in go.transform.children.ToList()) DestroyNow(c.gameObject);
                foreach (var c in go.comps.ToList()) DestroyNow(c);
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Send(c, "OnDisable");
                Send(c, "OnDestroy");
                c.gameObject.comps.Remove(c);
                components.Remove(c);
                coroutines.RemoveAll(x => x.owner == (object)c);
            }
            o.destroyed = true;
        }

        public static void LoadScene(string name)
        {
            foreach (var r in roots.Where(r => !r.keep).ToList()) DestroyNow(r);
            sceneName = name;
            Print("[scene] " + name);
            List<SceneObjectSpec> specs;
            // A scene missing from SceneTable leaves an empty scene, since the old objects are
            // already gone; Unity refuses to load an unknown scene and keeps the current one.
            if (SceneTable == null || !SceneTable.TryGetValue(name, out specs)) return;
            var made = new List<KeyValuePair<GameObject, SceneObjectSpec>>();
            foreach (var s in specs) Build(s, null, made);
            // every script of the scene is on its object before the first Awake, as in Unity
            building = new List<Component>();
            foreach (var m in made)
                foreach (var script in m.Value.scripts ?? new string[0])
                {
                    Type t = ResolveType(script);
                    if (t == null) { building = null; throw new Exception("unknown script " + script); }
                    m.Key.Add(t, true);
                }
            foreach (var m in made)
                foreach (var v in m.Value.values ?? new Dictionary<string, JsonElement>())
                {
                    string[] p = v.Key.Split('.');
                    Component c = m.Key.GetComponent(ResolveType(p[0]));
                    FieldInfo f = c.GetType().GetField(p[1]);
                    f.SetValue(c, JsonSerializer.Deserialize(v.Value.GetRawText(), f.FieldType, new JsonSerializerOptions { IncludeFields = true }));
                }
            var woken = building;
            building = null;
            foreach (var c in woken) if (c) c.gameObject.Wake(c);
        }

        static void Build(SceneObjectSpec s, Transform parent, List<KeyValuePair<GameObject, SceneObjectSpec>> made)
        {
            var go = new GameObject(s.name) { activeSelf = !s.inactive };
            if (s.tag != null) go.tag = s.tag;
            if (parent != null) go.transform.SetParent(parent, false);
            if (s.position != null) go.transform.localPosition = new Vector3(s.position[0], s.position[1], s.position.Length > 2 ? s.position[2] : 0);
            made.Add(new KeyValuePair<GameObject, SceneObjectSpec>(go, s));
            foreach (var c in s.children ?? new List<SceneObjectSpec>()) Build(c, go.transform, made);
        }

        public static GameObject FindPath(string path)
        {
            string[] parts = path.Split('/');
            Transform t = Pick(roots.Select(r => r.transform), parts[0]);
            for (int i = 1; i < parts.Length && t != null; i++)
                t = Pick(t.children, parts[i]);
            return t == null ? null : t.gameObject;
        }

        // "name#n": the n-th (from 0) of the objects with that name
        static Transform Pick(IEnumerable<Transform> ts, string part)
        {
            int n = 0, k = part.LastIndexOf('#');
            if (k > 0 && int.TryParse(part.Substring(k + 1), out n)) part = part.Substring(0, k);
            return ts.Where(c => c.name == part).Skip(n).FirstOrDefault();
        }

        static Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static Type FindType(string name)
        {
            Type t;
            if (typeCache.TryGetValue(name, out t)) return t;
            t = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Engine).Assembly).Assemblies.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .Where(x => x.FullName == name || x.Name == name).OrderBy(x => x.FullName == name ? 0 : 1)
                .ThenBy(x => typeof(Component).IsAssignableFrom(x) ? 0 : 1).FirstOrDefault();
            return typeCache[name] = t;
        }

        // messages by name: private and inherited ones too
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name, args), out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour mb) || !c) return;
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m == null && args.Length > 0) { m = FindMethod(c.GetType(), name, 0); args = new object[0]; }
            if (m == null) return;
            object r;
            try { r = m.Invoke(c, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            if (r is IEnumerator e2) mb.StartCoroutine(e2);
        }

        internal static void SendAll(GameObject go, string name, params object[] args)
        {
            foreach (var c in go.comps.ToList()) Send(c, name, args);
        }

        // placeholders: serialized UnityEngine.Object fields left null get blank stand-ins, or the
        // scene-table child of the script's object that has the blank's name
        internal static void FillPlaceholders(Component c)
        {
            if (c.GetType().Assembly == typeof(Engine).Assembly || placeholderDepth > 2) return;
            placeholderDepth++;
            int made = roots.Count;
            try
            {
                foreach (var f in SerializedFields(c.GetType()))
                {
                    Type ft = f.FieldType;
                    object v = f.GetValue(c);
                    // Unlike Unity, where an unassigned reference field stays null, a null Object
                    // field gets a blank object here, or the child of that name, and empty Object
                    // arrays and lists get PlaceholderCount blank entries.
                    if (typeof(Object).IsAssignableFrom(ft)) { if (!(v as Object)) f.SetValue(c, Blank(c, ft, f.Name)); }
                    else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        if (v == null || ((Array)v).Length == 0)
                        {
                            var a = Array.CreateInstance(ft.GetElementType(), PlaceholderCount);
                            for (int i = 0; i < a.Length; i++) a.SetValue(Blank(c, ft.GetElementType(), f.Name + i), i);
                            f.SetValue(c, a);
                        }
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
                    {
                        var l = (IList)v;
                        if (l == null) f.SetValue(c, l = (IList)Activator.CreateInstance(ft));
                        if (l.Count == 0) for (int i = 0; i < PlaceholderCount; i++) l.Add(Blank(c, ft.GetGenericArguments()[0], f.Name + i));
                    }
                    else if (v == null) f.SetValue(c, SerializedDefault(ft));
                }
            }
            finally
            {
                placeholderDepth--;
                List<GameObject> l;
                if (!placeholdersOf.TryGetValue(c.gameObject, out l)) placeholdersOf[c.gameObject] = l = new List<GameObject>();
                l.AddRange(roots.Skip(made));
            }
        }

        // DontDestroyOnLoad keeps the placeholders made for the kept objects too
        internal static void Keep(GameObject g)
        {
            g.keep = true;
            List<GameObject> l;
            if (placeholdersOf.TryGetValue(g, out l)) foreach (var p in l) if (!p.keep) Keep(p);
            foreach (Transform c in g.transform.children) Keep(c.gameObject);
        }

        internal static object SerializedDefault(Type ft)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            // a curve the scene data does not write is flat at 1: the motion it scales runs as written
            if (ft == typeof(AnimationCurve)) return new AnimationCurve { keys = new[] { new Keyframe { value = 1f } } };
            if (ft.IsClass && !ft.IsAbstract && (ft.IsDefined(typeof(SerializableAttribute), false) || typeof(Events.UnityEventBase).IsAssignableFrom(ft))
                && ft.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(ft);
            return null;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) yield return f;
        }

        static Object Blank(Component owner, Type t, string name)
        {
            if (typeof(GameObject) == t || typeof(Component).IsAssignableFrom(t))
            {
                var go = owner.transform.children.Select(x => x.gameObject).FirstOrDefault(x => x.name == name && !x.placeholder) ?? new GameObject(name) { placeholder = true };
                if (t == typeof(GameObject)) return go;
                if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
                if (t.IsAbstract || t.IsInterface) return null;
                return go.GetComponent(t) ?? go.AddComponent(t);
            }
            if (t.IsAbstract) return null;
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }
    }

    internal class InvokeTimer
    {
        public MonoBehaviour owner; public string method; public double due; public float repeat;
    }
}
