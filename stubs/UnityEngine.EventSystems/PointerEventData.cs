// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData: a pointer position for UI raycasts.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
    }
}
