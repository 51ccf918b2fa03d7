// Stand-in for UnityEngine.Quaternion: kept as Euler angles, enough for a headless engine that draws nothing.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        public Vector3 euler;

        public static Quaternion identity => new Quaternion();
        public Vector3 eulerAngles { get => euler; set => euler = value; }

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { euler = new Vector3(x, y, z) };
        public static Quaternion Euler(Vector3 angles) => new Quaternion { euler = angles };
    }
}
