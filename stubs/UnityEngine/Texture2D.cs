// Stand-in for Unity's engine (UnityEngine.Texture2D): a texture of a given size; no pixels are kept.
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        internal Texture2D() { }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }
    }
}
