// Stand-in for Unity's engine (UnityEngine.GameObject): components, activity and the messages it causes, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool m_asset;      // built by EngineHost.Prefab: no messages, not live
        [NonSerialized] internal bool m_keep;       // DontDestroyOnLoad (on a root)
        [NonSerialized] internal bool m_destroying;
        [NonSerialized] Transform m_transform;

        /// <summary>
        /// Any string is accepted as a tag in this stub. Unity rejects a tag that is not defined in
        /// its tag manager with an error.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is accepted as a layer here. Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject(string name) : this(name, typeof(Transform)) { }

        public GameObject(string name, params Type[] components) : this(name, typeof(Transform))
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        GameObject(string name, Type transformType)
        {
            m_name = name;
            EngineHost.Register(this);
            m_transform = (Transform)Activator.CreateInstance(transformType, true);
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
        }

        // a bare object whose transform has the given type (used by Instantiate)
        internal static GameObject Create(string name, Type transformType)
        {
            return new GameObject(name, transformType);
        }

        public Transform transform { get { return m_transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (value == m_activeSelf) return;
            ChangeHierarchy(this, () => m_activeSelf = value);
        }

        // runs a change that may alter activeInHierarchy below root, then sends OnEnable/OnDisable (and a first Awake)
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            List<GameObject> tree = new List<GameObject>();
            root.CollectTree(tree);
            bool[] before = new bool[tree.Count];
            for (int i = 0; i < tree.Count; i++) before[i] = tree[i].activeInHierarchy;
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject go = tree[i];
                if (go.m_destroyed || go.activeInHierarchy == before[i]) continue;
                if (before[i]) go.SendDeactivated();
                else go.SendActivated();
            }
        }

        internal void CollectTree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in m_transform.m_children.ToArray())
                child.m_gameObject.CollectTree(list);
        }

        // the object became active in the hierarchy: Awake once, then OnEnable
        internal void SendActivated()
        {
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (ReferenceEquals(mb, null) || mb.m_destroyed || !activeInHierarchy) continue;
                if (!mb.m_awoken)
                {
                    if (m_asset || EngineHost.s_deferring) continue;
                    mb.m_awoken = true;
                    Messages.Send(mb, "Awake");
                }
                mb.UpdateEnabledState();
            }
        }

        void SendDeactivated()
        {
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (ReferenceEquals(mb, null) || mb.m_destroyed) continue;
                mb.UpdateEnabledState();
                Coroutines.StopAll(mb);
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return ReplaceTransform(type);
            // Only the first type of each RequireComponent is added in this stub. Unity's
            // attribute can name up to three types and adds every one that is missing.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour && activeInHierarchy) SendActivated();
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour && !m_asset) EngineHost.s_behaviours.Add((MonoBehaviour)c);
        }

        // AddComponent<RectTransform>() swaps the Transform for one of that type, keeping place, parent and children
        Transform ReplaceTransform(Type type)
        {
            if (m_transform.GetType() == type || type.IsAssignableFrom(m_transform.GetType())) return m_transform;
            Transform old = m_transform;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.m_gameObject = this;
            t.m_localPosition = old.m_localPosition;
            t.m_localRotation = old.m_localRotation;
            t.m_localScale = old.m_localScale;
            t.m_parent = old.m_parent;
            if (t.m_parent != null) t.m_parent.m_children[t.m_parent.m_children.IndexOf(old)] = t;
            t.m_children.AddRange(old.m_children);
            foreach (Transform child in t.m_children) child.m_parent = t;
            old.m_children.Clear();
            old.m_destroyed = true;
            m_components[0] = t;
            m_transform = t;
            return t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            List<T> list = new List<T>();
            foreach (GameObject go in tree)
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.m_components)
                    if (c is T) list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_destroyed)
                    received |= Messages.Send(c, methodName, value);
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- finding ----

        // a live active object by name; "a/b" names a path of parents
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject go in EngineHost.s_objects.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                Transform t = go.m_transform;
                int i = parts.Length - 1;
                while (i >= 0 && parts[i].Length > 0 && t != null && t.name == parts[i]) { t = t.m_parent; i--; }
                if (i < 0 || (i == 0 && parts[0].Length == 0 && t == null)) return go;
            }
            return null;
        }
    }
}
