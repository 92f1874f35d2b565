// Stand-in for Unity's engine (UnityEngine.Rigidbody): body state; forces change the velocity, nothing moves it.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        const float Step = 0.02f;   // Unity's default fixed time step

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool freezeRotation { get; set; }
        public float mass { get; set; } = 1f;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        // one fixed step's worth of the force, as the solver would apply it
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Step / mass); break;
                case ForceMode.Acceleration: velocity += force * Step; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
    }
}
