// Stand-in for UnityEngine.InputSystem.Controls.KeyControl (Input System): a keyboard key.
namespace UnityEngine.InputSystem.Controls
{
    public class KeyControl : ButtonControl
    {
        internal KeyControl(Key key, Keyboard keyboard)
            : base(key.ToString(), keyboard)
        {
        }
    }
}
