// Stand-in for Unity's engine (UnityEngine.MonoBehaviour): script base with its messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_started;
        [NonSerialized] internal bool m_enableSent;   // OnEnable delivered and no OnDisable since
        [NonSerialized] internal bool m_removing;     // being destroyed on its own

        // sends OnEnable or OnDisable when "enabled and active in the hierarchy" changed
        internal void UpdateEnabledState()
        {
            bool on = m_awoken && !m_destroyed && !m_removing && enabled && !m_gameObject.m_destroying && m_gameObject.activeInHierarchy;
            if (on == m_enableSent) return;
            m_enableSent = on;
            Messages.Send(this, on ? "OnEnable" : "OnDisable");
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)Messages.Call(m, this, value);
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.m_routine == routine); }

        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }

        public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.m_methodName == methodName); }

        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        // ---- Invoke ----

        public void Invoke(string methodName, float time) { Coroutines.AddInvoke(this, methodName, time); }

        public void CancelInvoke(string methodName) { Coroutines.CancelInvokes(this, methodName); }
    }
}
