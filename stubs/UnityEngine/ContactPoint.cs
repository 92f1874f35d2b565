// Stand-in for Unity's engine (UnityEngine.ContactPoint): one point of a Collision.
namespace UnityEngine
{
    public struct ContactPoint
    {
        readonly Vector3 m_Point;
        readonly Collider m_OtherCollider;

        internal ContactPoint(Vector3 point, Collider otherCollider)
        {
            m_Point = point;
            m_OtherCollider = otherCollider;
        }

        public Vector3 point { get { return m_Point; } }
        public Collider otherCollider { get { return m_OtherCollider; } }
    }
}
