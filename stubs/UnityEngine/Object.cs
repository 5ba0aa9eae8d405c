/*
 * Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
 * Transform and RectTransform, coroutines and their yield instructions, attributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Dead(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : (object)a == (object)b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o is Object x ? this == x : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object o) { Destroy(o, 0f); }
        public static void Destroy(Object o, float t)
        {
            if (o) Engine.destroys.Add(new KeyValuePair<Object, double>(o, Engine.time + t));
        }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go) Engine.Keep(go.transform.root.gameObject);
        }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null, true); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T c = Instantiate(original, parent, true);
            Transform t = c is GameObject g ? g.transform : (c as Component).transform;
            t.position = position; t.rotation = rotation;
            return c;
        }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (original is Component oc) return (T)(Object)Clone(oc.gameObject, parent, worldPositionStays, oc);
            if (original is GameObject og) return (T)(Object)Clone(og, parent, worldPositionStays, null);
            // Objects that are neither GameObjects nor components get a shallow field copy, so
            // arrays and lists stay shared with the original, whereas Unity's clone copies
            // serialized data.
            var copy = (T)Activator.CreateInstance(original.GetType(), true);
            foreach (var f in Fields(original.GetType())) f.SetValue(copy, f.GetValue(original));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != typeof(Object) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Assembly == typeof(Object).Assembly || (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))))
                        yield return f;
        }

        static Object Clone(GameObject original, Transform parent, bool worldStays, Component wanted)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(original, map, pairs);
            root.name = original.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldStays);
            foreach (var p in pairs)
                foreach (var f in Fields(p.Key.GetType()))
                    if (!(p.Key is Transform)) f.SetValue(p.Value, Remap(f.GetValue(p.Key), f.FieldType, map));
            foreach (var p in pairs)
            {
                if (p.Value is Transform) continue;
                Engine.Send(p.Value, "Awake");
                if (p.Value is Behaviour b && b.enabled && b.gameObject.activeInHierarchy) Engine.Send(b, "OnEnable");
            }
            return wanted == null ? root : (Object)map[wanted];
        }

        static GameObject CloneTree(GameObject o, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(o.name, false) { placeholder = o.placeholder, tag = o.tag, activeSelf = o.activeSelf };
            map[o] = go;
            Transform ot = o.transform, t = go.transform;
            t.localPosition = ot.localPosition; t.localScale = ot.localScale; t.euler = ot.euler;
            map[ot] = t;
            pairs.Add(new KeyValuePair<Component, Component>(ot, t));
            foreach (var c in o.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                if (c is Behaviour b) ((Behaviour)n).enabledValue = b.enabled;
                go.comps.Add(n); Engine.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (var ch in ot.children.ToList())
                if (ch) CloneTree(ch.gameObject, map, pairs).transform.SetParent(t, false);
            return go;
        }

        static object Remap(object v, Type ft, Dictionary<Object, Object> map)
        {
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            // UnityEvent fields become fresh empty events on the clone, so listeners set in the
            // original are lost, unlike Unity, which copies persistent listeners.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType());
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), null, map), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) n.Add(Remap(x, null, map));
                return n;
            }
            return v;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool keep, placeholder;
        internal bool activeSelf_ = true;
        Transform _transform;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool awake)
        {
            this.name = name;
            Engine.roots.Add(this);
            // Every object here gets a RectTransform, while in Unity only UI objects have one and
            // others get a plain Transform.
            _transform = new RectTransform { gameObject = this };
            comps.Add(_transform);
            Engine.components.Add(_transform);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelf_; } internal set { activeSelf_ = value; } }
        public bool activeInHierarchy { get { return activeSelf_ && (_transform.parentT == null || _transform.parentT.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == activeSelf_) return;
            var before = Tree().Select(g => g.activeInHierarchy).ToList();
            activeSelf_ = value;
            // Each change of active state also prints a [show] or [hide] line with the object's
            // path, which Unity does not log.
            Engine.Print((value ? "[show] " : "[hide] ") + _transform.Path());
            var tree = Tree();
            for (int i = 0; i < tree.Count; i++)
            {
                if (before[i] == tree[i].activeInHierarchy) continue;
                foreach (var c in tree[i].comps.OfType<Behaviour>().ToList())
                {
                    if (!c.enabled) continue;
                    if (!value && c is MonoBehaviour mb) mb.StopAllCoroutines();
                    Engine.Send(c, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal List<GameObject> Tree()
        {
            var l = new List<GameObject> { this };
            foreach (var c in _transform.children) l.AddRange(c.gameObject.Tree());
            return l;
        }

        public T AddComponent<T>() where T : Component { return (T)Add(typeof(T), placeholder); }
        public Component AddComponent(Type t) { return Add(t, placeholder); }

        internal Component Add(Type t, bool fill)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { r.type0, r.type1 })
                    if (rt != null && GetComponent(rt) == null) Add(rt, fill);
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            comps.Add(c);
            Engine.components.Add(c);
            if (fill) Engine.FillPlaceholders(c);
            if (Engine.building != null) Engine.building.Add(c); else Wake(c);
            return c;
        }

        internal void Wake(Component c)
        {
            Engine.Send(c, "Awake");
            if (c is Behaviour b && b.enabled && activeInHierarchy) Engine.Send(c, "OnEnable");
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type t)
        {
            var c = comps.FirstOrDefault(x => t.IsInstanceOfType(x) && x);
            // On a placeholder object a missing concrete component is created and filled on
            // demand, so this never returns null there, unlike Unity.
            if (c == null && placeholder && !t.IsAbstract && !t.IsInterface && typeof(Component).IsAssignableFrom(t)) c = Add(t, true);
            return c;
        }
        public T GetComponentInChildren<T>() { return _transform.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return _transform.GetComponentInParent<T>(); }
        public T[] GetComponents<T>() { return comps.OfType<T>().ToArray(); }

        public static GameObject Find(string name)
        {
            foreach (var r in Engine.roots.ToList())
            {
                var found = FindIn(r, name);
                if (found != null) return found;
            }
            return null;
        }
        static GameObject FindIn(GameObject g, string name)
        {
            if (!g.activeSelf_ || g.destroyed) return null;
            if (g.name == name || g._transform.Path().EndsWith("/" + name)) return g;
            foreach (var c in g._transform.children)
            {
                var f = FindIn(c.gameObject, name);
                if (f != null) return f;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type t) { return gameObject.GetComponent(t); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && this && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Engine.Print("[error] Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName, 0).Invoke(this, null));
        }
        public void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.coroutines) if (c.stack.Contains(routine)) c.done = true;
        }
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true; }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.timers.Add(new InvokeTimer { owner = this, method = methodName, due = Engine.time + time, repeat = repeatRate });
        }
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal int frame;
        internal double since;

        internal bool Ready()
        {
            if (!owner) { done = true; return false; }
            if (Engine.frame <= frame) return false;
            switch (wait)
            {
                case WaitForSeconds w: return Engine.time >= since + w.seconds - 0.0001f;
                case CustomYieldInstruction w: return !w.keepWaiting;
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        internal void Step()
        {
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                wait = cur; frame = Engine.frame; since = Engine.time;
                if (cur is Coroutine c && (c.done || c.stack.Count == 0)) continue;
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal float seconds;
        double until = -1;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        // waited as a nested routine: game time from its first check
        public override bool keepWaiting { get { if (until < 0) until = Engine.time + seconds; return Engine.time < until - 0.0001f; } }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public class AsyncOperation : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type0, type1;
        public RequireComponent(Type requiredComponent) { type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { type0 = requiredComponent; type1 = requiredComponent2; }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal Vector3 euler;

        internal string Path() { return parentT == null ? gameObject.name : parentT.Path() + "/" + gameObject.name; }

        public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
        public Vector3 position
        {
            // World position only applies the parent's position and scale; rotation is not taken
            // into account, unlike Unity, where a rotated parent turns its children's positions.
            get { return parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition); }
            set
            {
                if (parentT == null) { localPosition = value; return; }
                Vector3 s = parentT.lossyScale, d = value - parentT.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }
        public Vector3 eulerAngles { get { return euler; } set { euler = value; } }
        public Quaternion rotation { get { return Quaternion.Euler(euler); } set { euler = value.eulerAngles; } }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { return parentT == null ? this : parentT.root; } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this); else Engine.roots.Add(gameObject);
            // Only position and scale are kept in world space; the local euler angles are left as
            // they were, while Unity also preserves world rotation.
            if (worldPositionStays)
            {
                position = pos;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
        }

        /// <summary>
        /// On a placeholder object, an index past the end makes empty children named Child0, Child1
        /// and so on until it exists, where Unity would throw for a bad index.
        /// </summary>
        public Transform GetChild(int index)
        {
            while (gameObject.placeholder && children.Count <= index) Child("Child" + children.Count);
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = t.children.FirstOrDefault(c => c.name == part);
                // A missing path part under a placeholder is created as a new child instead of
                // giving null as Unity does.
                if (next == null && t.gameObject.placeholder) next = t.Child(part);
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        Transform Child(string name)
        {
            var go = new GameObject(name) { placeholder = true };
            go.transform.SetParent(this, false);
            return go.transform;
        }

        public void SetSiblingIndex(int index)
        {
            var list = parentT == null ? null : parentT.children;
            // A root object is left where it is, whereas Unity reorders root objects in the scene.
            if (list == null) return;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public new T GetComponentInChildren<T>() { return Collect<T>().FirstOrDefault(); }
        IEnumerable<T> Collect<T>()
        {
            if (!gameObject.activeSelf) yield break;
            foreach (var c in gameObject.comps.OfType<T>()) yield return c;
            foreach (var ch in children.ToList())
                foreach (var c in ch.Collect<T>()) yield return c;
        }
        public new T GetComponentInParent<T>()
        {
            for (Transform t = this; t != null; t = t.parentT)
            {
                var c = t.gameObject.comps.OfType<T>().FirstOrDefault();
                if (c != null) return c;
            }
            return default(T);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// The rect is always centred and built from sizeDelta alone, ignoring anchors and pivot,
        /// which Unity takes into account.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }
}
