// Stand-in for Unity's UnityEngine.UI.RawImage: a UI texture (only its Graphic part is used).
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
    }
}
