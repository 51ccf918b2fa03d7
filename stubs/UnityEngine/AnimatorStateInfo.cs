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

        public float length => 0f;

        // Matches "Layer.State" or the bare "State".
        public bool IsName(string name)
        {
            if (string.IsNullOrEmpty(fullPath) || string.IsNullOrEmpty(name))
            {
                return false;
            }
            if (name == fullPath)
            {
                return true;
            }
            int dot = fullPath.IndexOf('.');
            return dot >= 0 && fullPath.Substring(dot + 1) == name;
        }
    }
}
