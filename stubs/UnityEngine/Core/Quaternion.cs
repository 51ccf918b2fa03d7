// Stand-in for UnityEngine.Quaternion: holds no rotation; only identity is used headless.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        /// <summary>
        /// Same as default(Quaternion) here. In Unity, identity is (0, 0, 0, 1), which differs from
        /// the default value.
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }
}
