// Stand-in for Unity's UnityEngine.Events.UnityEvent<T0>: an event with one argument raised by Invoke.
namespace UnityEngine.Events
{
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Snapshot()) call(arg0);
        }
    }
}
