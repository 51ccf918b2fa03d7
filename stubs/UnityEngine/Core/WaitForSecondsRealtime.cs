// Stand-in for UnityEngine.WaitForSecondsRealtime: resumes a coroutine after unscaled time on the engine clock.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float waitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0f) waitUntil = Time.unscaledTime + waitTime;
                if (Time.unscaledTime < waitUntil) return true;
                waitUntil = -1f;
                return false;
            }
        }
    }
}
