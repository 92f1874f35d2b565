// Stand-in for Unity's engine (UnityEngine.Coroutine): a running coroutine, which another one may yield to wait for it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly string m_methodName;
        internal readonly List<IEnumerator> m_stack = new List<IEnumerator>();   // nested routines, innermost last
        internal object m_wait;
        internal int m_waitFrame;
        internal double m_resumeAt;
        internal bool m_endOfFrame;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_routine = routine;
            m_methodName = methodName;
            m_stack.Add(routine);
        }
    }
}
