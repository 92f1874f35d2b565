// Stand-in for Unity's UnityEngine.Plane: an infinite plane (unit normal and distance) with ray casting.
using System;

namespace UnityEngine
{
    public struct Plane
    {
        Vector3 m_normal;
        float m_distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_normal = inNormal.normalized;
            m_distance = -Vector3.Dot(m_normal, inPoint);
        }

        // true when the ray meets the plane in front of its origin; enter is the distance along the ray
        // (0 when parallel, negative when the plane is behind), as Unity does
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_normal);
            float ndot = -Vector3.Dot(ray.origin, m_normal) - m_distance;
            if (Math.Abs(vdot) < 1E-06f) { enter = 0f; return false; }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }
}
