// Stand-in for Unity's engine (UnityEngine.MeshFilter): which mesh an object shows.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }
}
