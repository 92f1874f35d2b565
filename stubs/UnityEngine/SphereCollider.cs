// Stand-in for Unity's engine (UnityEngine.SphereCollider): a sphere shape.
namespace UnityEngine
{
    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }
}
