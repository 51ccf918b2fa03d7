// Stand-in for DG.Tweening.TweenCallback (DOTween): the callback a tween runs when it reaches a point of its life.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
