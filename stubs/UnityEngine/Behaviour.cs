// Stand-in for Unity's engine (UnityEngine.Behaviour): a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (!ReferenceEquals(mb, null)) mb.UpdateEnabledState();
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_gameObject.activeInHierarchy; } }
    }
}
