// Stand-in for UnityEngine.RectOffset: left, right, top and bottom offsets.
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Right;
        [SerializeField] private int m_Top;
        public int right { get => m_Right; set => m_Right = value; }
        public int top { get => m_Top; set => m_Top = value; }
    }
}
