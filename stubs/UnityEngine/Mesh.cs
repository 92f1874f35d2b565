// Stand-in for Unity's engine (UnityEngine.Mesh): a named, blank mesh.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
    }
}
