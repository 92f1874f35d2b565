// Stand-in for Unity's engine (UnityEngine.RaycastHit): what a raycast hit (never filled: nothing is solved).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
