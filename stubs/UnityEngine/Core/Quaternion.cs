// Stand-in for UnityEngine.Quaternion: kept as Euler angles, enough for a headless engine that draws nothing.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }
}
