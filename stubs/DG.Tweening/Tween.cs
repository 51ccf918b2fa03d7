// Stand-in for DG.Tweening.Tween (DOTween): a value change over a duration on the engine clock, stepped by the DOTween runner.
namespace DG.Tweening
{
    public abstract class Tween
    {
        internal TweenCallback onComplete;

        internal object target;
        internal float duration;
        internal float elapsed;
        internal bool started;

        internal bool TargetDestroyed => target is UnityEngine.Object unityTarget && unityTarget == null;

        // Moves the tween on by deltaTime; returns true once it has reached its end value.
        internal bool Step(float deltaTime)
        {
            if (!started)
            {
                started = true;
                Begin();
            }

            elapsed += deltaTime;
            float progress = duration <= 0f ? 1f : System.Math.Min(elapsed / duration, 1f);
            Apply(progress);
            return progress >= 1f;
        }

        protected abstract void Begin();

        protected abstract void Apply(float progress);
    }
}
