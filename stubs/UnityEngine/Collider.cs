// Stand-in for Unity's engine (UnityEngine.Collider): a shape the host's physics messages refer to.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
