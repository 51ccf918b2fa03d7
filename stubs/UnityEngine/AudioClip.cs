// Stand-in for UnityEngine.AudioClip: a blank placeholder asset with no samples, so its length is 0.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Always 0 in this stub; Unity gives the clip's real duration from its samples.
        /// </summary>
        public float length => 0f;
    }
}
