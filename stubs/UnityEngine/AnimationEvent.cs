// Stand-in for UnityEngine.AnimationEvent: a function of the animated object called at a time of its clip.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;

        internal object Parameter => string.IsNullOrEmpty(stringParameter) ? null : stringParameter;
    }
}
