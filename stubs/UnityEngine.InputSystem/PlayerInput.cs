// Stand-in for UnityEngine.InputSystem.PlayerInput (Input System) with the "Send Messages" behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    // SendAction (called by the engine's part) delivers an action as the message "On<Action>" with an InputValue
    // to the object of every active PlayerInput.
    public class PlayerInput : MonoBehaviour
    {
        private const string KeyboardPath = "<Keyboard>/";

        private static readonly List<PlayerInput> enabledInputs = new List<PlayerInput>();

        public string currentControlScheme { get; private set; }

        public event Action<PlayerInput> onControlsChanged;

        private void OnEnable()
        {
            enabledInputs.Add(this);
        }

        private void OnDisable()
        {
            enabledInputs.Remove(this);
        }

        // A press on the controller: the controller's button counts as pressed, then the action goes out as a message.
        // A direction (a non-zero value) is let go again at once, which sends the message once more with a zero value.
        // A keyboard key, named by its control path ("<Keyboard>/backslash"), is pressed and let go on the keyboard instead.
        public static void SendAction(string actionName, Vector2 value = default)
        {
            if (actionName.StartsWith(KeyboardPath))
            {
                Keyboard.current.PressAndRelease(Enum.Parse<Key>(actionName.Substring(KeyboardPath.Length), true));
                return;
            }
            Gamepad.PressAction(actionName);
            DeviceUsed("Gamepad");
            Send(actionName, value, true);
            UI.InputSystemUIInputModule.Receive(actionName, value);
            if (value != Vector2.zero)
            {
                Send(actionName, Vector2.zero, false);
            }
        }

        private static void Send(string actionName, Vector2 value, bool pressed)
        {
            foreach (PlayerInput input in enabledInputs.ToArray())
            {
                if (input != null && input.isActiveAndEnabled)
                {
                    input.gameObject.SendMessage("On" + actionName, new InputValue(value) { isPressed = pressed }, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // Switches every active PlayerInput to the scheme of the device just used, telling onControlsChanged.
        internal static void DeviceUsed(string controlScheme)
        {
            foreach (PlayerInput input in enabledInputs.ToArray())
            {
                if (input != null && input.isActiveAndEnabled && input.currentControlScheme != controlScheme)
                {
                    input.currentControlScheme = controlScheme;
                    input.onControlsChanged?.Invoke(input);
                }
            }
        }
    }
}
