// Stand-in for DG.Tweening.DOTweenModuleUI (DOTween UI module): tween shortcuts on UI components.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.color.a, value =>
            {
                Color color = target.color;
                color.a = value;
                target.color = color;
            }, endValue, duration));
        }
    }
}
