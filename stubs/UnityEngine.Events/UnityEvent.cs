// Stand-in for Unity's UnityEngine.Events.UnityEvent: an event with no argument raised by Invoke.
namespace UnityEngine.Events
{
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in Snapshot()) call();
        }
    }
}
