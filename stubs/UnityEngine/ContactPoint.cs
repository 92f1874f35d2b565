// Stand-in for Unity's engine (UnityEngine.ContactPoint): one point of a Collision.
namespace UnityEngine
{
    public struct ContactPoint
    {
        readonly Vector3 m_Point;

        internal ContactPoint(Vector3 point) { m_Point = point; }

        public Vector3 point { get { return m_Point; } }
    }
}
