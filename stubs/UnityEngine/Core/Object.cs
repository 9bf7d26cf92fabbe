// Stand-in for UnityEngine's Object, GameObject, Component, Behaviour and MonoBehaviour (lifetime, hierarchy copy, messages, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal string nm;
        internal bool gone, dead;

        public string name
        {
            get { var c = this as Component; return c != null && c.go != null ? c.go.nm : nm; }
            set { var c = this as Component; if (c != null && c.go != null) c.go.nm = value; else nm = value; }
        }

        static bool Null(Object o) { return (object)o == null || o.dead; }
        public static bool operator ==(Object a, Object b) { return Null(a) || Null(b) ? Null(a) && Null(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Null(o); }
        public override bool Equals(object o) { return o is Object x ? this == x : o == null && dead; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object o, float t = 0) { if (!Null(o)) Engine.doomed.Add(new KeyValuePair<Object, double>(o, Engine.now + t)); }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject g = o as GameObject ?? (o as Component)?.go;
            if (g != null) g.Root.keep = true;
        }

        public static Object Instantiate(Object o)
        {
            if (o is Component c) return Clone(c.go, c);
            if (o is GameObject g) return Clone(g, g);
            Object x = (Object)o.MemberwiseClone();
            x.gone = x.dead = false;
            return x;
        }

        public static Object Instantiate(Object o, Vector3 position, Quaternion rotation)
        {
            Object x = Instantiate(o);
            Transform t = x is GameObject g ? g.tr : (x as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return x;
        }

        public static T Instantiate<T>(T o) where T : Object { return (T)Instantiate((Object)o); }

        static Object Clone(GameObject src, Object want)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Copy(src, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            Engine.Refresh(root);
            return map[want];
        }

        static GameObject Copy(GameObject s, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            // The copy keeps the source's name, unlike Unity, which appends (Clone) to the name of
            // the instantiated root.
            var g = new GameObject(s.nm) { act = s.act, tg = s.tg };
            map[s] = g;
            RectTransform a = s.tr, b = g.tr;
            map[a] = b;
            b.lp = a.lp; b.lr = a.lr; b.ls = a.ls;
            b.sizeDelta = a.sizeDelta; b.pivot = a.pivot;
            foreach (Component c in s.comps)
            {
                if (c == a) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                if (c is Behaviour e) ((Behaviour)n).en = e.en;
                g.comps.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform k in s.tr.kids) Copy(k.go, map, pairs).tr.Attach(b);
            return g;
        }

        static readonly Assembly Own = typeof(Object).Assembly;

        static void CopyFields(object s, object d, Dictionary<Object, Object> map)
        {
            for (Type t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool own = t.Assembly == Own;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!own && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    // UnityEvent fields are left at their defaults in the copy, whereas Unity
                    // copies their persistent listeners when instantiating.
                    if (IsEvent(f.FieldType)) continue;
                    // Arrays and List<> are copied with Object references remapped. Any other
                    // reference value is assigned as is, so the original and the copy share it,
                    // where Unity serializes fields of serializable classes into separate copies.
                    f.SetValue(d, Remap(f.GetValue(s), map));
                }
            }
        }

        static bool IsEvent(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.FullName == "UnityEngine.Events.UnityEventBase") return true;
            return false;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (v is Array a)
            {
                var r = (Array)a.Clone();
                for (int i = 0; i < r.Length; i++) r.SetValue(Remap(r.GetValue(i), map), i);
                return r;
            }
            Type t = v?.GetType();
            if (t != null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) l.Add(Remap(e, map));
                return l;
            }
            return v;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var r = new List<T>();
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (!g.activeInHierarchy) continue;
                if (g is T x) r.Add(x);
                foreach (Component c in g.comps)
                    if (c is T y && (!(c is Behaviour b) || b.en)) r.Add(y);
            }
            return r.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal RectTransform tr;
        internal List<Component> comps = new List<Component>();
        internal bool act = true, asset, keep;
        internal string tg = "Untagged";

        public GameObject(string name)
        {
            nm = name;
            // Every object gets a RectTransform, so transform returns one even outside UI, where
            // Unity gives such objects a plain Transform.
            tr = new RectTransform { go = this };
            comps.Add(tr);
            Engine.objects.Add(this);
        }

        internal GameObject Root { get { Transform t = tr; while (t.p != null) t = t.p; return t.go; } }
        internal bool Chain { get { return act && (tr.p == null || tr.p.go.Chain); } }
        public RectTransform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return act; } }
        public bool activeInHierarchy { get { return !gone && act && (tr.p == null ? !asset : tr.p.go.activeInHierarchy); } }
        public string tag { get { return tg; } set { tg = value; } }
        public bool CompareTag(string t) { return tg == t; }

        public void SetActive(bool value)
        {
            if (act == value) return;
            act = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            Engine.Refresh(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (c is T x) return x;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (Component c in comps) if (c is T x) r.Add(x);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            if (!Chain) return default(T);
            foreach (Component c in comps) if (c is T x) return x;
            foreach (Transform k in tr.kids)
            {
                T y = k.go.GetComponentInChildren<T>();
                if (y != null) return y;
            }
            return default(T);
        }

        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = false;
            foreach (Component c in comps.ToArray())
            {
                MethodInfo m = Engine.Method(c.GetType(), method, true);
                if (m == null) continue;
                got = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = new object[ps.Length];
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    // As in Unity, an argument of another type is not converted: the call fails.
                    if (value != null && !pt.IsInstanceOfType(value))
                    {
                        Debug.LogError("Failed to call function " + method + " of class " + c.GetType().Name);
                        continue;
                    }
                    args[0] = value;
                    if (args[0] == null && pt.IsValueType) args[0] = Activator.CreateInstance(pt);
                }
                Engine.Call(c, m, args);
            }
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        /// <summary>
        /// Only an exact name match is tried; unlike Unity, a name containing '/' is not walked as
        /// a hierarchy path.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.objects) if (g.nm == name && g.activeInHierarchy) return g;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.objects.Find(g => g.tg == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.tr; } }
        public bool CompareTag(string t) { return go.CompareTag(t); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(method, value, options); }
        internal virtual void EngineTick() { }
    }

    public class Behaviour : Component
    {
        internal bool en = true;
        public bool enabled { get { return en; } set { if (en == value) return; en = value; Engine.Refresh(this); } }
        public bool isActiveAndEnabled { get { return en && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken, mLive, mStarted;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (gone || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, root = routine };
            Engine.routines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.routines.ToArray()) if (c.owner == this && c.root == routine) c.Stop();
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.routines.ToArray()) if (c.owner == this) c.Stop();
        }
    }
}
