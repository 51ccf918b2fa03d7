// Stand-in for UnityEngine.RectOffset: offsets of a layout's edges (the top one is read).
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Top;
        public int top { get => m_Top; set => m_Top = value; }
    }
}
