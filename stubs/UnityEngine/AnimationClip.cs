// Stand-in for UnityEngine.AnimationClip: a name, a length and animation events, as scene data gives them (blank: length 0).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [SerializeField] private float clipLength;
        public AnimationEvent[] events;

        public float length => clipLength;
    }
}
