// Stand-in for Unity's engine (UnityEngine.SphereCollider): a sphere shape.
namespace UnityEngine
{
    public sealed class SphereCollider : Collider
    {
    }
}
