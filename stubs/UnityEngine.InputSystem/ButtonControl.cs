// Stand-in for UnityEngine.InputSystem.Controls.ButtonControl (Input System): a button whose presses show in the next frame.
namespace UnityEngine.InputSystem.Controls
{
    // The Input System reads queued input at the start of a frame, so a press or release made during frame N shows in frame N + 1.
    public class ButtonControl : InputControl
    {
        private bool held;
        private int pressFrame = -1;
        private int releaseFrame = -1;

        internal ButtonControl(string name, InputDevice device)
            : base(name, device)
        {
        }

        public virtual bool isPressed
        {
            get
            {
                ForgetIfClockWentBack();
                int frame = Time.frameCount;
                return held ? frame >= pressFrame : pressFrame >= 0 && frame >= pressFrame && frame < releaseFrame;
            }
        }

        public virtual bool wasPressedThisFrame
        {
            get
            {
                ForgetIfClockWentBack();
                return pressFrame >= 0 && pressFrame == Time.frameCount;
            }
        }

        public virtual bool wasReleasedThisFrame
        {
            get
            {
                ForgetIfClockWentBack();
                return releaseFrame >= 0 && releaseFrame == Time.frameCount && releaseFrame >= pressFrame;
            }
        }

        public float ReadValue()
        {
            return isPressed ? 1f : 0f;
        }

        // When the engine restarts its clock, the button starts again unpressed.
        private void ForgetIfClockWentBack()
        {
            if (pressFrame > Time.frameCount + 1 || releaseFrame > Time.frameCount + 1)
            {
                held = false;
                pressFrame = -1;
                releaseFrame = -1;
            }
        }

        // Returns false when the button was already held.
        internal bool Press()
        {
            ForgetIfClockWentBack();
            if (held)
            {
                return false;
            }
            held = true;
            pressFrame = Time.frameCount + 1;
            return true;
        }

        internal void Release()
        {
            ForgetIfClockWentBack();
            if (!held)
            {
                return;
            }
            held = false;
            releaseFrame = Time.frameCount + 1;
        }
    }
}
