// Stand-in for UnityEngine.RuntimeAnimatorController: the clips of an Animator (those its scene data gives, else none).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController() : this(new AnimationClip[0])
        {
        }

        internal RuntimeAnimatorController(AnimationClip[] clips)
        {
            animationClips = clips;
        }

        public AnimationClip[] animationClips { get; }
    }
}
