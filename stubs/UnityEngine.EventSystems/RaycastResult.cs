// Stand-in for Unity's UnityEngine.EventSystems.RaycastResult: one UI object under a pointer.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
    }
}
