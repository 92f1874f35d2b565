// Stand-in for Unity's engine (UnityEngine.Material): a colour kept as a value; nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        Color m_Color = Color.white;

        internal Material() { m_name = "Default-Material"; }

        public Material(Material source)
        {
            m_name = source.m_name + " (Instance)";
            m_Color = source.m_Color;
        }

        public Color color { get { return m_Color; } set { m_Color = value; } }

        // nothing is drawn, so an offset changes nothing
        public void SetTextureOffset(string name, Vector2 value) { }
    }
}
