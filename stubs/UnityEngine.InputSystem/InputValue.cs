// Stand-in for UnityEngine.InputSystem.InputValue (Input System): the value an action carried when PlayerInput sent it as a message.
namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        private readonly object value;

        internal InputValue(object value)
        {
            this.value = value;
        }

        public bool isPressed { get; internal set; } = true;

        public TValue Get<TValue>() where TValue : struct
        {
            return value is TValue typed ? typed : default;
        }
    }
}
