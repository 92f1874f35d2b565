// Stand-in for DOTween's DG.Tweening.Ease: the easing curves the game picks.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InExpo,
        OutBounce
    }
}
