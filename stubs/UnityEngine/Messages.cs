// Stand-in for Unity's engine (UnityEngine): finds and calls script messages (Awake, Update...) by name, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();

        // the script's own method of that name with at most one parameter, private ones and base classes included
        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo found;
            if (s_cache.TryGetValue((type, name), out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                }
            }
            s_cache[(type, name)] = found;
            return found;
        }

        // calls the message if the script has it; false when it has none
        internal static bool Send(Component target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return false;
            Call(m, target, arg);
            return true;
        }

        internal static object Call(MethodInfo m, object target, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new object[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception thrown by a script and goes on with the frame
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
