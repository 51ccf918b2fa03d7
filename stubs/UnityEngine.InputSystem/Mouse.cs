// Stand-in for UnityEngine.InputSystem.Mouse (Input System): the one mouse, always present; it stays still unless warped.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Mouse : InputDevice
    {
        private Mouse()
            : base("Mouse")
        {
            position = new Vector2Control("position", this);
            delta = new Vector2Control("delta", this);
            leftButton = new ButtonControl("leftButton", this);
            rightButton = new ButtonControl("rightButton", this);
        }

        /// <summary>
        /// Never null in this stub; Unity's Mouse.current is null when no mouse is present.
        /// </summary>
        public static Mouse current { get; } = new Mouse();

        public Vector2Control position { get; }

        public Vector2Control delta { get; }

        public ButtonControl leftButton { get; }

        public ButtonControl rightButton { get; }

        public void WarpCursorPosition(Vector2 position)
        {
            this.position.Set(position);
        }
    }
}
