// Stand-in for Unity's engine (UnityEngine.Renderer): whether an object is drawn and with which material.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        [NonSerialized] bool m_instanced;

        public bool enabled { get; set; } = true;

        // like Unity: the first use makes this renderer's own copy of the shared material
        public Material material
        {
            get
            {
                if (!m_instanced)
                {
                    m_Material = m_Material != null ? new Material(m_Material) : new Material();
                    m_instanced = true;
                }
                return m_Material;
            }
        }
    }
}
