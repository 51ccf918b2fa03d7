// Stand-in for UnityEngine.AnimatorStateInfo: how far the current state's clip has played (past 1 once it has ended; 1 with no clip).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(float normalizedTime)
        {
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }
    }
}
