// Stand-in for Unity's engine (UnityEngine.Font): a named font.
namespace UnityEngine
{
    public sealed class Font : Object
    {
    }
}
