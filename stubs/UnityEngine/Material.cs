// Stand-in for Unity's engine (UnityEngine.Material): colour and texture offsets, kept as values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Color m_Color = Color.white;
        Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        internal Material() { m_name = "Default-Material"; }

        public Material(Material source)
        {
            m_name = source.m_name + " (Instance)";
            m_Color = source.m_Color;
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
        }

        public Color color { get { return m_Color; } set { m_Color = value; } }

        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return m_Offsets.TryGetValue(name, out v) ? v : Vector2.zero;
        }
    }
}
