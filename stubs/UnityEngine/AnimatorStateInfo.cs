// Stand-in for UnityEngine.AnimatorStateInfo: the last state an Animator played; with no clips it is always at its end.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string fullPath;

        internal AnimatorStateInfo(string fullPath)
        {
            this.fullPath = fullPath;
        }

        public float normalizedTime => 1f;
    }
}
