// Stand-in for UnityEngine.InputSystem.Controls.AnyKeyControl (Input System): pressed while any key of its keyboard is.
using System.Linq;

namespace UnityEngine.InputSystem.Controls
{
    public class AnyKeyControl : ButtonControl
    {
        private readonly Keyboard keyboard;

        internal AnyKeyControl(Keyboard keyboard)
            : base("anyKey", keyboard)
        {
            this.keyboard = keyboard;
        }

        public override bool isPressed => keyboard.allKeys.Any(key => key.isPressed);

        public override bool wasPressedThisFrame => keyboard.allKeys.Any(key => key.wasPressedThisFrame);

        public override bool wasReleasedThisFrame => !isPressed && keyboard.allKeys.Any(key => key.wasReleasedThisFrame);
    }
}
