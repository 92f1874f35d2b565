// Stand-in for Unity's engine (UnityEngine.Sprite): a named sprite; no pixels are kept.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite() { }

        // named after its texture, as Unity does
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            if (texture != null) s.m_name = texture.name;
            return s;
        }
    }
}
