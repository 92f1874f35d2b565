// Stand-in for Unity's engine (UnityEngine.Texture): base of the textures; only a size.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        protected Texture() { }

        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
    }
}
