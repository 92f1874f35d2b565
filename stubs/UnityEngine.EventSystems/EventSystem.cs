// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the enabled event systems; UI raycasts find nothing (nothing is rendered).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_systems = new List<EventSystem>();

        static EventSystem()
        {
            EngineHost.onReset += () => s_systems.Clear();
        }

        // the first enabled event system, as in Unity
        public static EventSystem current { get { return s_systems.Count > 0 ? s_systems[0] : null; } }

        void OnEnable() { if (!s_systems.Contains(this)) s_systems.Add(this); }

        void OnDisable() { s_systems.Remove(this); }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }
}
