// Stand-in for DOTween's DG.Tweening.Ease: the easing curves the game picks.
namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        InQuad,
        OutQuad,
        InExpo,
        OutBack,
        OutBounce
    }
}
