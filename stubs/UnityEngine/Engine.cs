// Stand-in for the Unity engine (not Unity's code): the host side. It keeps the objects, runs frames
// (Start, FixedUpdate, physics, Update, coroutines and invokes, LateUpdate, tweens, destroys, scene loads)
// and builds scenes from the builders the host registers, since scene files can't be loaded here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class InvokeEntry
        {
            internal readonly string method;
            internal double at;
            internal readonly float repeat;
            internal InvokeEntry(string method, float delay, float repeat)
            {
                this.method = method;
                at = Time.timeDouble + delay;
                this.repeat = repeat;
            }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string activeScene = "";
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, LoadSceneMode>> pendingLoads = new List<KeyValuePair<string, LoadSceneMode>>();
        static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
        static int live, building;

        /// <summary>Set by Application.Quit; the host's loop stops on it.</summary>
        public static bool QuitRequested;
        public static int Frame { get; private set; }
        /// <summary>Exceptions thrown by scripts: logged and kept, and the frame goes on, as in Unity.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static bool HasScene(string name) { return name != null && scenes.ContainsKey(name); }

        /// <summary>A GameObject kept outside the scene, like a prefab asset: only its copies run.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.asset = true;
            return go;
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            scenes.Clear();
            pendingAwake.Clear();
            pendingDestroy.Clear();
            pendingLoads.Clear();
            activeScene = "";
            QuitRequested = false;
            Frame = 0;
            live = building = 0;
            Errors.Clear();
            Debug.messages.Clear();
            Time.ResetState();
            SceneManager.ResetState();
            Physics2D.ResetState();
            Random.ResetState();
            Input.ResetState();
            PlayerPrefs.ResetState();
            Screen.ResetState();
            QualitySettings.ResetState();
            Cursor.ResetState();
            DG.Tweening.DOTween.ResetState();
            Luminosity.IO.InputManager.ResetState();
            Steamworks.SteamUserStats.ResetState();
            global::SteamManager.ResetState();
        }

        /// <summary>
        /// Unlike Unity, where frame time follows the real clock, every Step advances time by the
        /// same dt. The count is rounded up, and the 1e-4 stops float rounding of a whole quotient
        /// from adding a frame. So Run(1f) takes 50 steps of 0.02, and Run(0.05f) takes ceil(2.5) =
        /// 3.
        /// </summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < frames && !QuitRequested; i++) Step(dt);
        }

        public static void Step(float dt = 0.02f)
        {
            live++;
            try
            {
                Frame++;
                Time.Advance(dt);
                FlushAwake();
                foreach (MonoBehaviour mb in Behaviours().Where(b => !b.started))
                {
                    if (!Runs(mb)) continue;
                    mb.started = true;
                    Call(mb, "Start", null);
                }
                // FixedUpdate and the physics step run exactly once per Step whenever time is
                // running, whatever dt is. Unity runs them zero or more times a frame, once per
                // fixed timestep of elapsed time.
                if (Time.timeScale > 0f)
                {
                    Time.inFixedUpdate = true;
                    try
                    {
                        Broadcast("FixedUpdate");
                        Physics2D.Simulate();
                    }
                    finally { Time.inFixedUpdate = false; }
                }
                Broadcast("Update");
                TickRoutines();
                Broadcast("LateUpdate");
                DG.Tweening.DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
                ProcessDestroys();
                Input.EndFrame();
                Luminosity.IO.InputManager.EndFrame();
                LoadPending();
            }
            finally { live--; }
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours()
        {
            return SceneGameObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && Runs(mb)) Call(mb, message, null);
        }

        static void TickRoutines()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                foreach (Coroutine c in mb.routines.ToList())
                    if (c.Ready && !mb.destroyed) c.Advance();
                mb.routines.RemoveAll(c => c.done);
                foreach (InvokeEntry e in mb.invokes.ToList())
                {
                    if (mb.destroyed || Time.timeDouble < e.at || !mb.invokes.Contains(e)) continue;
                    if (e.repeat >= 0f) e.at += Math.Max(e.repeat, 1e-4f);
                    else mb.invokes.Remove(e);
                    Call(mb, e.method, null);
                }
            }
        }

        internal static List<GameObject> SceneGameObjects() { return objects.Where(g => g.InScene).ToList(); }

        internal static IEnumerable<T> SceneObjects<T>() where T : Object
        {
            List<GameObject> active = SceneGameObjects().Where(g => g.activeInHierarchy).ToList();
            if (typeof(T) == typeof(GameObject)) return active.Cast<T>();
            return active.SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>();
        }

        /// <summary>Awake/OnEnable for new components: at once during a frame, else at the start of the next frame.</summary>
        internal static void Schedule(List<Component> components)
        {
            // Unity calls Awake inside Instantiate or AddComponent itself, even outside a frame.
            // Here, components made between Steps or while a scene builder runs wait for the next
            // FlushAwake. That comes at the start of the next Step, or right after the scene
            // builder returns.
            if (live > 0 && building == 0) Wake(components);
            else pendingAwake.AddRange(components);
        }

        static void Wake(List<Component> components)
        {
            foreach (Component c in components)
            {
                if (c.destroyed || c.awoken || !c.gameObject.InScene || !c.gameObject.activeInHierarchy) continue;
                c.awoken = true;
                if (!(c is MonoBehaviour mb)) continue;
                Call(mb, "Awake", null);
                if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
            }
        }

        static void FlushAwake()
        {
            live++;
            try
            {
                List<Component> list = pendingAwake.ToList();
                pendingAwake.Clear();
                Wake(list);
            }
            finally { live--; }
        }

        internal static void ActivationChanged(GameObject top, bool nowActive)
        {
            List<GameObject> affected = top.SelfAndDescendants().Where(g => ActiveBelow(g, top)).ToList();
            if (nowActive)
            {
                var fresh = new List<Component>();
                foreach (GameObject g in affected)
                    foreach (Component c in g.components.ToList())
                    {
                        if (!c.awoken) fresh.Add(c);
                        else if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Call(mb, "OnEnable", null);
                    }
                Schedule(fresh);
            }
            else
            {
                foreach (GameObject g in affected)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (mb.awoken && mb.enabled && !mb.destroyed) Call(mb, "OnDisable", null);
                        mb.StopAllCoroutines();
                    }
            }
        }

        static bool ActiveBelow(GameObject g, GameObject top)
        {
            for (Transform t = g.transform; t != null && t.gameObject != top; t = t.parent)
                if (!t.gameObject.activeSelf) return false;
            return true;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeDouble + delay));
        }

        static void ProcessDestroys()
        {
            List<KeyValuePair<Object, double>> due = pendingDestroy.Where(p => p.Value <= Time.timeDouble).ToList();
            pendingDestroy.RemoveAll(p => p.Value <= Time.timeDouble);
            foreach (KeyValuePair<Object, double> p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = go.SelfAndDescendants().ToList();
                foreach (GameObject g in all)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                        if (mb.awoken && mb.enabled && g.activeInHierarchy) Call(mb, "OnDisable", null);
                foreach (GameObject g in all)
                    foreach (Collider2D c in g.components.OfType<Collider2D>().ToList()) Physics2D.Exit(c);
                foreach (GameObject g in all)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                        if (mb.awoken) Call(mb, "OnDestroy", null);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components) Kill(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform does nothing here and reports nothing. Unity also refuses
                // it, but logs an error.
                if (c is Transform) return;
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null);
                    Call(mb, "OnDestroy", null);
                }
                if (c is Collider2D collider) Physics2D.Exit(collider);
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            foreach (Coroutine r in c.routines) r.done = true;
            c.routines.Clear();
            c.invokes.Clear();
        }

        internal static void QueueLoad(string name, LoadSceneMode mode)
        {
            if (!HasScene(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLoads.Add(new KeyValuePair<string, LoadSceneMode>(scenes.Keys.First(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase)), mode));
        }

        static void LoadPending()
        {
            List<KeyValuePair<string, LoadSceneMode>> loads = pendingLoads.ToList();
            pendingLoads.Clear();
            foreach (KeyValuePair<string, LoadSceneMode> load in loads)
            {
                if (load.Value == LoadSceneMode.Single)
                {
                    foreach (GameObject g in SceneGameObjects().Where(g => g.transform.parent == null && !g.persistent))
                        DestroyNow(g);
                    pendingDestroy.RemoveAll(p => p.Key.destroyed);
                    activeScene = load.Key;
                }
                building++;
                try { scenes[load.Key](); }
                catch (Exception e) { Report(e); }
                finally { building--; }
                FlushAwake();
                SceneManager.RaiseLoaded(load.Key, load.Value);
            }
        }

        /// <summary>Calls a Unity message or a method named by a string (any access level, 0 or 1 parameter).</summary>
        internal static bool Call(Object target, string method, object arg)
        {
            MethodInfo m = Find(target, method, arg);
            if (m == null) return false;
            object result = Invoke(m, target, arg);
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            return true;
        }

        internal static object CallReturning(Object target, string method, object arg)
        {
            MethodInfo m = Find(target, method, arg);
            return m == null ? null : Invoke(m, target, arg);
        }

        static MethodInfo Find(Object target, string method, object arg)
        {
            if (target.destroyed) return null;
            Type type = target.GetType();
            string key = type.AssemblyQualifiedName + ":" + method;
            if (!methods.TryGetValue(key, out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == method && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
                methods[key] = found = list.ToArray();
            }
            MethodInfo withArg = found.FirstOrDefault(m => m.GetParameters().Length == 1 && (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
            MethodInfo noArg = found.FirstOrDefault(m => m.GetParameters().Length == 0);
            return arg == null ? noArg ?? withArg : withArg ?? noArg;
        }

        static object Invoke(MethodInfo m, Object target, object arg)
        {
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }
    }
}
