// Stand-in for Unity's engine (UnityEngine.MeshRenderer): draws the MeshFilter's mesh.
namespace UnityEngine
{
    public sealed class MeshRenderer : Renderer
    {
    }
}
