// Stand-in for DG.Tweening.ShortcutExtensions (DOTween): tween shortcuts on engine components.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, () => target.volume, value => target.volume = value, endValue, duration));
        }

        // Kills the target's running tweens without completing them; returns how many were killed.
        public static int DOKill(this Component target)
        {
            // Lacks DOTween's optional complete argument.
            return DOTween.Kill(target);
        }
    }
}
