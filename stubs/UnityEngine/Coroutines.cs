// Stand-in for Unity's engine (UnityEngine): runs the coroutines and Invoke timers of the scripts, frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Coroutines
    {
        const double Epsilon = 1e-4;

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public double due;
        }

        static readonly List<Coroutine> s_running = new List<Coroutine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();

        internal static void Clear()
        {
            s_running.Clear();
            s_invokes.Clear();
        }

        // ---- coroutines ----

        // runs the routine at once up to its first yield, as Unity does
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            s_running.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.m_done)
            {
                IEnumerator top = c.m_stack[c.m_stack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.m_done) return;   // stopped from inside
                if (!more)
                {
                    c.m_stack.RemoveAt(c.m_stack.Count - 1);
                    if (c.m_stack.Count == 0) { Finish(c); return; }
                    continue;          // the caller of a nested routine goes on at once
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.m_stack.Add((IEnumerator)y);
                    continue;
                }
                c.m_wait = y;
                c.m_waitFrame = Time.s_frameCount;
                c.m_endOfFrame = y is WaitForEndOfFrame;
                if (y is WaitForSeconds) c.m_resumeAt = Time.s_time + ((WaitForSeconds)y).m_Seconds;
                if (y is Coroutine && ((Coroutine)y).m_done) c.m_wait = null;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            object w = c.m_wait;
            if (w is Coroutine) return ((Coroutine)w).m_done;
            if (Time.s_frameCount <= c.m_waitFrame) return false;
            if (w is WaitForSeconds) return Time.s_time + Epsilon >= c.m_resumeAt;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            return true;
        }

        static void Finish(Coroutine c)
        {
            c.m_done = true;
            s_running.Remove(c);
            // routines that yielded this one go on at once
            foreach (Coroutine w in s_running.ToArray())
            {
                if (!w.m_done && w.m_wait == c)
                {
                    w.m_wait = null;
                    Step(w);
                }
            }
        }

        internal static void RunFrame()
        {
            foreach (Coroutine c in s_running.ToArray())
                if (!c.m_done && !c.m_endOfFrame && Ready(c)) Step(c);
        }

        /// <summary>
        /// Routines that yielded WaitForEndOfFrame resume here, after LateUpdate in the frame's
        /// order. Unity resumes them only after cameras and GUI have rendered, and this stub
        /// renders nothing.
        /// </summary>
        internal static void RunEndOfFrame()
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_done || !c.m_endOfFrame) continue;
                c.m_endOfFrame = false;
                Step(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (!ReferenceEquals(c.m_owner, owner) || !match(c)) continue;
                c.m_done = true;
                s_running.Remove(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float time)
        {
            s_invokes.Add(new Invocation { owner = owner, name = name, due = Time.s_time + time });
        }

        internal static void RunInvokes()
        {
            foreach (Invocation inv in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(inv) || Time.s_time + Epsilon < inv.due) continue;
                s_invokes.Remove(inv);
                MethodInfo m = Messages.Find(inv.owner.GetType(), inv.name);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
                else Messages.Call(m, inv.owner, null);
            }
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            s_invokes.RemoveAll(inv => ReferenceEquals(inv.owner, owner) && (name == null || inv.name == name));
        }
    }
}
