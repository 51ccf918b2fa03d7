// Stand-in for UnityEngine.InputSystem.InputControl (Input System): one control of a device.
namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        protected InputControl(string name, InputDevice device)
        {
            this.name = name;
            this.device = device ?? (InputDevice)this;
        }

        public string name { get; }

        public InputDevice device { get; }

        public override string ToString()
        {
            // Gives "Mouse/leftButton" here, while Unity gives layout and path, such as
            // "Button:/Mouse/leftButton".
            return device == this ? name : device.name + "/" + name;
        }
    }
}
