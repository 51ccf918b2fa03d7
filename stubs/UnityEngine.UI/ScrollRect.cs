// Stand-in for UnityEngine.UI.ScrollRect: keeps its content and viewport and the scroll position as normalized values between 0 and 1.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private float m_HorizontalNormalizedPosition;
        private float m_VerticalNormalizedPosition = 1f;

        public RectTransform content { get; set; }

        public RectTransform viewport { get; set; }

        /// <summary>
        /// Only stored and clamped here; Unity works the value out from where the content sits in
        /// the viewport.
        /// </summary>
        public float horizontalNormalizedPosition
        {
            get => m_HorizontalNormalizedPosition;
            set => m_HorizontalNormalizedPosition = Mathf.Clamp01(value);
        }

        public float verticalNormalizedPosition
        {
            get => m_VerticalNormalizedPosition;
            set => m_VerticalNormalizedPosition = Mathf.Clamp01(value);
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set
            {
                horizontalNormalizedPosition = value.x;
                verticalNormalizedPosition = value.y;
            }
        }
    }
}
