// Stand-in for DG.Tweening.Tweener (DOTween): a tween of one value read from and written to its target, linear between start and end.
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        private readonly Func<float> getter;
        private readonly Action<float> setter;
        private readonly float endValue;
        private float startValue;

        internal Tweener(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        // The start value is taken when the tween starts, as DOTween does.
        protected override void Begin()
        {
            startValue = getter();
        }

        protected override void Apply(float progress)
        {
            setter(startValue + (endValue - startValue) * progress);
        }
    }
}
