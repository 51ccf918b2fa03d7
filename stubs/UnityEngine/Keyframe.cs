// Stand-in for UnityEngine.Keyframe: one point of an AnimationCurve with its tangents.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
    }
}
