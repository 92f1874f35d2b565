// Stand-in for Unity's UnityEngine.Events.UnityEventBase: the listener list shared by Unity events.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_listeners = new List<Delegate>();

        public void RemoveAllListeners() { m_listeners.Clear(); }

        // a copy, so listeners may add or remove listeners while the event is raised
        internal Delegate[] Snapshot() { return m_listeners.ToArray(); }
    }
}
