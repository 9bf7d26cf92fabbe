// Stand-in for the engine's player loop and scenes (UnityEngine.SceneManagement); Engine holds the host's levers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static NetworkReachability? Reachability;
        internal static double now;
        internal static bool atEnd;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static List<MonoBehaviour> starting = new List<MonoBehaviour>();
        static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static List<KeyValuePair<int, AsyncOperation>> loads = new List<KeyValuePair<int, AsyncOperation>>();
        static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static Scene active = new Scene { name = "", buildIndex = -1 };
        static string pdp;

        public static string PersistentDataPath
        {
            get { return pdp ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GhostBuster"); }
            set { pdp = value; PlayerPrefs.d = null; }
        }

        public static void AddScene(string name, Action build)
        {
            int i = SceneIndex(name);
            if (i < 0) scenes.Add(new KeyValuePair<string, Action>(name, build));
            else scenes[i] = new KeyValuePair<string, Action>(name, build);
        }

        public static void AddResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        public static GameObject Prefab(string name) { return new GameObject(name) { asset = true }; }

        public static void Tap(Vector2 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.tapFrame = Time.frameCount + 1;
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds * 30 - 1e-3); n > 0; n--) Step(1f / 30);
        }

        public static void Step(float dt)
        {
            now += dt;
            Time.time = (float)now;
            Time.deltaTime = dt;
            Time.frameCount++;
            while (starting.Count > 0)
            {
                MonoBehaviour[] s = starting.ToArray();
                starting.Clear();
                foreach (MonoBehaviour m in s)
                {
                    if (m.mStarted || !m.mLive) continue;
                    m.mStarted = true;
                    if (Send(m, "Start") is System.Collections.IEnumerator e) m.StartCoroutine(e);
                }
            }
            // Each frame sends only Start and Update to scripts; unlike Unity, this loop never
            // calls FixedUpdate or LateUpdate.
            foreach (GameObject g in objects.ToArray())
                if (g.activeInHierarchy)
                    foreach (Component c in g.comps.ToArray())
                        if (c is MonoBehaviour m && m.mStarted && m.mLive) Send(m, "Update");
            foreach (GameObject g in objects.ToArray())
                if (g.activeInHierarchy)
                    foreach (Component c in g.comps.ToArray())
                    {
                        if (c.gone || c is Behaviour b && !b.en) continue;
                        try { c.EngineTick(); }
                        catch (Exception x) { Debug.LogException(x); }
                    }
            foreach (Coroutine c in routines.ToArray()) if (!c.done && c.Ready) c.Step();
            atEnd = true;
            foreach (Coroutine c in routines.ToArray()) if (!c.done && c.AtEnd) c.Step();
            atEnd = false;
            foreach (var d in doomed.ToArray())
            {
                if (d.Value > now + 1e-5) continue;
                doomed.Remove(d);
                Kill(d.Key);
            }
            while (loads.Count > 0)
            {
                var l = loads[0];
                loads.RemoveAt(0);
                foreach (GameObject g in objects.ToArray()) if (g.tr.p == null && !g.keep && !g.asset) Kill(g);
                active = new Scene { name = scenes[l.Key].Key, buildIndex = l.Key };
                try { scenes[l.Key].Value(); }
                catch (Exception x) { Debug.LogException(x); }
                // The async operation finishes in the same frame its scene is built. The
                // allowSceneActivation switch that Unity's AsyncOperation offers for holding a
                // load back does not exist here.
                if (l.Value != null) l.Value.isDone = true;
            }
        }

        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

        internal static AsyncOperation Load(int i, string label, bool async)
        {
            if (i < 0 || i >= scenes.Count)
            {
                Debug.LogError("Scene " + label + " couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = async ? new AsyncOperation() : null;
            loads.Add(new KeyValuePair<int, AsyncOperation>(i, op));
            return op;
        }

        internal static void Kill(Object o)
        {
            if (o.dead || o.gone || o is Transform) return;
            o.gone = true;
            if (o is Component c)
            {
                Refresh(c);
                if (c is MonoBehaviour m && m.mAwoken) Send(m, "OnDestroy");
                c.dead = true;
                c.go.comps.Remove(c);
                return;
            }
            if (!(o is GameObject g)) { o.dead = true; return; }
            Refresh(g);
            Bury(g);
            g.tr.Attach(null);
        }

        static void Bury(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
                if (c is MonoBehaviour m && m.mAwoken && !m.dead) Send(m, "OnDestroy");
            foreach (Transform k in g.tr.kids.ToArray()) Bury(k.go);
            foreach (Component c in g.comps) c.dead = c.gone = true;
            g.dead = g.gone = true;
            objects.Remove(g);
        }

        internal static void Refresh(GameObject g)
        {
            foreach (Component c in g.comps.ToArray()) Refresh(c);
            foreach (Transform k in g.tr.kids.ToArray()) Refresh(k.go);
        }

        internal static void Refresh(Component c)
        {
            var m = c as MonoBehaviour;
            if (m == null || m.dead) return;
            bool on = m.go.activeInHierarchy && !m.gone;
            if (on && !m.mAwoken)
            {
                m.mAwoken = true;
                Send(m, "Awake");
            }
            bool run = m.en && !m.gone && m.go.activeInHierarchy;
            if (run && !m.mLive)
            {
                m.mLive = true;
                Send(m, "OnEnable");
                if (!m.mStarted && !starting.Contains(m)) starting.Add(m);
            }
            else if (!run && m.mLive)
            {
                m.mLive = false;
                Send(m, "OnDisable");
            }
            if (!m.go.activeInHierarchy || m.gone) m.StopAllCoroutines();
        }

        internal static MethodInfo Method(Type type, string name, bool arg)
        {
            if (!methods.TryGetValue(type, out var byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
            string key = arg ? name + "/1" : name;
            if (byName.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && (mi.GetParameters().Length == 0 || arg && mi.GetParameters().Length == 1)) { found = mi; break; }
            return byName[key] = found;
        }

        static object Send(MonoBehaviour m, string name)
        {
            MethodInfo mi = Method(m.GetType(), name, false);
            return mi == null ? null : Call(m, mi, null);
        }

        internal static object Call(object target, MethodInfo mi, object[] args)
        {
            try { return mi.Invoke(target, args); }
            catch (TargetInvocationException x) { Debug.LogException(x.InnerException ?? x); }
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// Scene carries only a name and a build index here, while Unity's Scene also exposes
        /// members such as path and isLoaded.
        /// </summary>
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// Only single-scene loading is offered; the LoadSceneMode overloads Unity provides for
    /// additive loads are absent.
    /// </summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Engine.active; }
        public static void LoadScene(string name) { Engine.Load(Engine.SceneIndex(name), "'" + name + "'", false); }
        public static void LoadScene(int index) { Engine.Load(index, "with build index: " + index, false); }
        public static AsyncOperation LoadSceneAsync(string name) { return Engine.Load(Engine.SceneIndex(name), "'" + name + "'", true); }
        public static AsyncOperation LoadSceneAsync(int index) { return Engine.Load(index, "with build index: " + index, true); }
    }
}
