// Stand-in for UnityEngine.InputSystem.Gamepad (Input System): the controller, present once PlayerInput.SendAction has used it.
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    // Each action sent counts as a press of that action's button, for InputSystem.onAnyButtonPress.
    public class Gamepad : InputDevice
    {
        private readonly Dictionary<string, ButtonControl> actionButtons = new Dictionary<string, ButtonControl>();

        private Gamepad()
            : base("Gamepad")
        {
        }

        public static Gamepad current { get; private set; }

        // A press and release of the button that sends the given action.
        internal static void PressAction(string actionName)
        {
            current ??= new Gamepad();
            if (!current.actionButtons.TryGetValue(actionName, out ButtonControl button))
            {
                button = new ButtonControl(actionName, current);
                current.actionButtons[actionName] = button;
            }
            button.Press();
            button.Release();
            InputSystem.NotifyButtonPress(button);
        }
    }
}
