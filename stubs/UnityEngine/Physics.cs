// Stand-in for Unity's engine (UnityEngine.Physics): gravity as a value; no solver, so a raycast finds nothing.
namespace UnityEngine
{
    public static class Physics
    {
        internal static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity { get; set; } = DefaultGravity;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
    }
}
