// Stand-in for DG.Tweening.DOTween (DOTween): keeps the running tweens and the runner object that steps them.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent runner;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                var runnerObject = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(runnerObject);
                runner = runnerObject.AddComponent<DOTweenComponent>();
            }

            tweens.Add(tween);
            return tween;
        }

        /// <summary>
        /// Internal here, unlike DOTween, whose public Kill can also complete tweens.
        /// </summary>
        internal static int Kill(object target)
        {
            return tweens.RemoveAll(tween => tween.target == target);
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                // A tween killed during this step is not stepped again.
                if (!tweens.Contains(tween))
                    continue;

                // A tween whose target is gone is killed without completing.
                if (tween.TargetDestroyed)
                {
                    tweens.Remove(tween);
                    continue;
                }

                if (tween.Step(deltaTime))
                {
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }
}
