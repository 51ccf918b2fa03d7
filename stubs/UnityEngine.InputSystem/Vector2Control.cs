// Stand-in for UnityEngine.InputSystem.Controls.Vector2Control (Input System): a two-axis value such as a pointer position.
namespace UnityEngine.InputSystem.Controls
{
    public class Vector2Control : InputControl
    {
        private Vector2 value;

        internal Vector2Control(string name, InputDevice device)
            : base(name, device)
        {
        }

        public Vector2 ReadValue()
        {
            return value;
        }

        internal void Set(Vector2 newValue)
        {
            value = newValue;
        }
    }
}
