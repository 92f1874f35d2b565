// Stand-in for Unity's engine (UnityEngine.MeshFilter): which mesh an object shows.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
