// Stand-in for UnityEngine.AnimationCurve: keyframes evaluated as Hermite segments, clamped at both ends.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Curve = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public float Evaluate(float time)
        {
            if (m_Curve.Length == 0)
            {
                return 0f;
            }
            if (time <= m_Curve[0].time)
            {
                return m_Curve[0].value;
            }
            Keyframe last = m_Curve[m_Curve.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 0;
            while (time > m_Curve[i + 1].time)
            {
                i++;
            }
            Keyframe from = m_Curve[i];
            Keyframe to = m_Curve[i + 1];
            float span = to.time - from.time;
            if (span <= 0f)
            {
                return to.value;
            }
            float s = (time - from.time) / span;
            float s2 = s * s;
            float s3 = s2 * s;
            // Only the values and the two tangents shape a segment here; Unity's curve also
            // applies keyframe weights where a weighted mode is set.
            return (2f * s3 - 3f * s2 + 1f) * from.value
                + (s3 - 2f * s2 + s) * span * from.outTangent
                + (-2f * s3 + 3f * s2) * to.value
                + (s3 - s2) * span * to.inTangent;
        }
    }
}
