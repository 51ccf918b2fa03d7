// Stand-in for UnityEngine.UI.Slider: a value kept between minValue and maxValue (whole numbers if asked); onValueChanged runs when it changes.
// Left to right: selected, a move left or right with nothing to navigate to that way steps the value (a tenth of the range, or 1 with whole numbers).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        private float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public virtual float value
        {
            get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set => Set(value);
        }

        private float stepSize => m_WholeNumbers ? 1 : (m_MaxValue - m_MinValue) * 0.1f;

        private float ClampValue(float input)
        {
            float newValue = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            return m_WholeNumbers ? Mathf.Round(newValue) : newValue;
        }

        private void Set(float input)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            switch (eventData.moveDir)
            {
                case MoveDirection.Left when FindSelectableOnLeft() == null:
                    Set(value - stepSize);
                    break;
                case MoveDirection.Right when FindSelectableOnRight() == null:
                    Set(value + stepSize);
                    break;
                default:
                    base.OnMove(eventData);
                    break;
            }
        }
    }
}
