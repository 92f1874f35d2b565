// Stand-in for Unity's engine (UnityEngine.Rigidbody): body state; nothing moves it (no physics solver).
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
    }
}
