// Stand-in for Unity's engine (UnityEngine.Resources): the prefabs the host registered, else blank art named after
// its path, else null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Type[] s_art = { typeof(Sprite), typeof(Mesh), typeof(Font), typeof(AnimationClip) };
        static readonly Dictionary<(string, Type), Object> s_placeholders = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            Object found;
            if (EngineHost.s_prefabs.TryGetValue(path, out found) && found)
            {
                // a prefab is its root GameObject; a component type asks for that component of it
                GameObject go = found as GameObject;
                if (ReferenceEquals(go, null)) go = ((Component)found).gameObject;
                if (type.IsInstanceOfType(go)) return go;
                if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            }
            if (Array.IndexOf(s_art, type) < 0) return null;
            if (!s_placeholders.TryGetValue((path, type), out found))
            {
                found = (Object)Activator.CreateInstance(type, true);
                found.m_name = path;
                s_placeholders[(path, type)] = found;
            }
            return found;
        }

        internal static void Clear() { s_placeholders.Clear(); }
    }
}
