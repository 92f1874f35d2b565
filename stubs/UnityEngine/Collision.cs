// Stand-in for Unity's engine (UnityEngine.Collision): a contact the host reports with OnCollisionEnter/Exit.
namespace UnityEngine
{
    public class Collision
    {
        readonly GameObject m_other;
        readonly ContactPoint[] m_contacts;

        // the host's constructor: the other object touched, at that point
        public Collision(GameObject other, Vector3 point)
        {
            m_other = other;
            m_contacts = new[] { new ContactPoint(point) };
        }

        public GameObject gameObject { get { return m_other; } }
        public ContactPoint[] contacts { get { return m_contacts; } }
    }
}
