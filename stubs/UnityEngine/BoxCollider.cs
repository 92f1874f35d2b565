// Stand-in for Unity's engine (UnityEngine.BoxCollider): a box shape.
namespace UnityEngine
{
    public sealed class BoxCollider : Collider
    {
    }
}
