// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData: event data tied to an event system.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        readonly EventSystem m_eventSystem;

        public BaseEventData(EventSystem eventSystem) { m_eventSystem = eventSystem; }
    }
}
