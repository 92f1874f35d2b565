// Stand-in for DOTween's DG.Tweening.RotateMode: how DORotate reaches its end angles.
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast
    }
}
