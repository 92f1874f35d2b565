// Stand-in for Unity's UnityEngine.CanvasGroup: the alpha of a group of UI elements.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;

        // kept within 0..1, as Unity does
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }
}
