// Stand-in for UnityEngine.InputSystem.InputDevice (Input System): a device, itself the root control of its controls.
namespace UnityEngine.InputSystem
{
    public abstract class InputDevice : InputControl
    {
        protected InputDevice(string name)
            : base(name, null)
        {
        }
    }
}
