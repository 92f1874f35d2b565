// Stand-in for Unity's engine (UnityEngine): Instantiate's deep copy of a hierarchy with its references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Fields of engine types (this assembly) are all copied but [NonSerialized] ones; fields of game scripts only
    // when Unity would serialize them (public or [SerializeField], of a serializable type). References to objects
    // inside the copied hierarchy point at their copies; arrays, lists and [Serializable] classes are copied.
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (ReferenceEquals(source, null) && original is Component) source = ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (ReferenceEquals(source, null))
            {
                // an asset such as a Material: a copy of its fields
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }

            GameObject root = CreateTree(source, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            root.m_name = source.m_name + "(Clone)";

            Transform t = root.transform;
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;

            if (!root.m_asset && root.activeInHierarchy)
            {
                List<GameObject> tree = new List<GameObject>();
                root.CollectTree(tree);
                foreach (GameObject go in tree)
                    if (!go.m_destroyed && go.activeInHierarchy) go.SendActivated();
            }
            return (Object)map[original];
        }

        // the objects and empty components of the copy, parents first
        static GameObject CreateTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = GameObject.Create(source.m_name, source.transform.GetType());
            go.m_activeSelf = source.m_activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            for (int i = 1; i < source.m_components.Count; i++)
            {
                Component c = (Component)Activator.CreateInstance(source.m_components[i].GetType(), true);
                go.Attach(c);
                map[source.m_components[i]] = c;
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject copy = CreateTree(child.gameObject, map);
                copy.transform.m_parent = go.transform;
                go.transform.m_children.Add(copy.transform);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> list;
            if (s_fields.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (t.Assembly == s_engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serializable(f.FieldType)))
                        list.Add(f);
                }
            }
            s_fields[type] = list;
            return list;
        }

        // the field types Unity serializes
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericType) return false;
            return t.Assembly == s_engine || (IsMarkedSerializable(t) && !IsSystem(t));
        }

        static bool IsMarkedSerializable(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

        static bool IsSystem(Type t) { return t.Namespace != null && t.Namespace.StartsWith("System"); }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null stays null in the copy; Unity's serializer would give a null field of a
            // [Serializable] class a new default instance instead.
            if (v == null) return null;
            Type t = v.GetType();
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (t.IsValueType && t.Assembly == s_engine) return v;   // maths values and the like hold no objects
            // Listeners added with AddListener are held in an engine-type field, so they reach the
            // copy here, rebound to the copied objects; Unity copies only the persistent listeners
            // set in the editor.
            if (v is Delegate) return Retarget((Delegate)v, map);
            // Past ten levels of nesting, the original object is shared with the copy rather than
            // copied; Unity's serializer stops at that depth and leaves deeper data out.
            if (depth > 10) return v;
            if (v is Array)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (v is IDictionary && t.IsGenericType)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v) copy[e.Key] = CopyValue(e.Value, map, depth + 1);
                return copy;
            }
            if (IsSystem(t) || !(t.Assembly == s_engine || IsMarkedSerializable(t))) return v;
            // No constructor or field initializer runs here, so fields that are not copied stay
            // zero or null; Unity's serializer constructs the object before it fills it.
            object clone = RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }

        // a listener bound to an object of the copied hierarchy is bound to its copy
        static Delegate Retarget(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate one in d.GetInvocationList())
            {
                object target;
                Delegate copy = one.Target != null && map.TryGetValue(one.Target, out target)
                    ? Delegate.CreateDelegate(one.GetType(), target, one.Method)
                    : one;
                result = Delegate.Combine(result, copy);
            }
            return result;
        }
    }
}
