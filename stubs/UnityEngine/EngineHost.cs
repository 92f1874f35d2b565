// Stand-in for the Unity player's side of the engine (UnityEngine): what the host calls to build scenes and run frames.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float frameDeltaTime = 1f / 30f;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();       // live, in creation order
        internal static readonly List<GameObject> s_assets = new List<GameObject>();        // built by Prefab
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<Object, double>> s_pendingDestroys = new List<KeyValuePair<Object, double>>();
        internal static readonly Dictionary<string, Object> s_prefabs = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();

        internal static bool s_deferring;   // a scene builder is running: no Awake yet
        static int s_prefabDepth;           // a prefab builder is running: objects are assets
        static bool s_inFrame;
        static bool s_loading;
        static string s_pendingScene;
        static string s_activeScene = "";
        static string s_prefsPath;

        public static event Action onFrame;
        public static event Action onReset;

        public static string activeScene { get { return s_activeScene; } }

        public static string prefsPath
        {
            get
            {
                if (s_prefsPath == null)
                    s_prefsPath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.json";
                return s_prefsPath;
            }
            set
            {
                s_prefsPath = value;
                PlayerPrefs.Load();
            }
        }

        internal static void Register(GameObject go)
        {
            if (s_prefabDepth > 0)
            {
                go.m_asset = true;
                s_assets.Add(go);
            }
            else s_objects.Add(go);
        }

        // ---- scenes and prefabs ----

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

        public static T Prefab<T>(string path, Func<T> build) where T : Object
        {
            T result;
            s_prefabDepth++;
            try { result = build(); }
            finally { s_prefabDepth--; }
            if (path != null) s_prefabs[path] = result;
            return result;
        }

        public static void LoadScene(string name)
        {
            if (!s_scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return;
            }
            s_pendingScene = name;
            // Outside a frame, the scene loads at once, within this call. A scene requested during
            // a frame loads right after that frame ends. Unity's synchronous
            // SceneManager.LoadScene finishes loading only in the next frame.
            if (s_inFrame || s_loading) return;
            s_loading = true;
            try
            {
                while (s_pendingScene != null) LoadPending();
            }
            finally { s_loading = false; }
        }

        // destroys the roots not kept, builds the scene with messages held back, then Awake and OnEnable
        static void LoadPending()
        {
            string name = s_pendingScene;
            s_pendingScene = null;
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && !go.m_keep) DestroyNow(go);
            s_activeScene = name;
            s_deferring = true;
            try { s_scenes[name](); }
            finally { s_deferring = false; }
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.activeInHierarchy) go.SendActivated();
        }

        // ---- frames ----

        public static void Frame()
        {
            s_inFrame = true;
            try
            {
                Time.Advance(frameDeltaTime);
                Input.NextFrame();
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_enableSent && !mb.m_started)
                    {
                        mb.m_started = true;
                        Messages.Send(mb, "Start");
                    }
                }
                SendToRunning("Update");
                Coroutines.RunFrame();
                Coroutines.RunInvokes();
                if (onFrame != null)
                {
                    try { onFrame(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                SendToRunning("LateUpdate");
                Coroutines.RunEndOfFrame();
                DestroyDue();
            }
            finally { s_inFrame = false; }
            if (s_pendingScene != null) LoadScene(s_pendingScene);
        }

        static void SendToRunning(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_enableSent && mb.m_started) Messages.Send(mb, message);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / frameDeltaTime - 1e-4);
            for (int i = 0; i < frames; i++) Frame();
        }

        // frames until done() or maxSeconds of frame time; between frames, waits for requests in flight (WWW)
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            double end = Time.s_time + maxSeconds - 1e-4;
            while (!done())
            {
                if (Time.s_time >= end) return false;
                WWW.WaitInFlight(5000);
                Thread.Sleep(1);
                Frame();
            }
            return true;
        }

        public static void Broadcast(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_awoken && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Messages.Send(mb, message, arg);
        }

        public static void SetMouse(Vector3 screenPosition, bool held) { Input.Enqueue(screenPosition, held); }

        // ---- destroying ----

        static void DestroyDue()
        {
            while (true)
            {
                List<Object> due = new List<Object>();
                s_pendingDestroys.RemoveAll(p =>
                {
                    if (p.Value > Time.s_time + 1e-4) return false;
                    due.Add(p.Key);
                    return true;
                });
                if (due.Count == 0) return;
                foreach (Object o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            if (o is GameObject) DestroyTree((GameObject)o);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component) DestroyComponent((Component)o);
            else o.m_destroyed = true;
        }

        // OnDisable, then OnDestroy, to every script of the object and its children
        static void DestroyTree(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            root.CollectTree(tree);
            foreach (GameObject go in tree) go.m_destroying = true;
            foreach (GameObject go in tree)
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour) ((MonoBehaviour)c).UpdateEnabledState();
            foreach (GameObject go in tree)
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).m_awoken) Messages.Send(c, "OnDestroy");
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_components) Forget(c);
                go.m_destroyed = true;
            }
            Transform parent = root.transform.m_parent;
            if (parent != null) parent.m_children.Remove(root.transform);
            s_objects.RemoveAll(go => go.m_destroyed);
            s_behaviours.RemoveAll(mb => mb.m_destroyed);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null))
            {
                mb.m_removing = true;
                mb.UpdateEnabledState();
                if (mb.m_awoken) Messages.Send(mb, "OnDestroy");
                s_behaviours.Remove(mb);
            }
            c.m_gameObject.m_components.Remove(c);
            Forget(c);
        }

        static void Forget(Component c)
        {
            c.m_destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (ReferenceEquals(mb, null)) return;
            Coroutines.StopAll(mb);
            Coroutines.CancelInvokes(mb, null);
        }

        // ---- queries ----

        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_components.ToArray())
                    if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- reset ----

        // destroys every object (live ones get OnDisable and OnDestroy, as when Unity unloads them), forgets
        // scenes, prefabs, coroutines and timers, reloads PlayerPrefs
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null) DestroyNow(go);
            foreach (List<GameObject> list in new[] { s_objects, s_assets })
            {
                foreach (GameObject go in list)
                {
                    foreach (Component c in go.m_components) c.m_destroyed = true;
                    go.m_destroyed = true;
                }
                list.Clear();
            }
            s_behaviours.Clear();
            s_pendingDestroys.Clear();
            s_prefabs.Clear();
            s_scenes.Clear();
            Coroutines.Clear();
            Resources.Clear();
            s_pendingScene = null;
            s_activeScene = "";
            s_deferring = s_inFrame = s_loading = false;
            s_prefabDepth = 0;
            Time.Reset();
            Input.Reset();
            Physics.gravity = Physics.DefaultGravity;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            PlayerPrefs.Load();
            if (onReset != null) onReset();
        }
    }
}
