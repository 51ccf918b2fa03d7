/*
 * Locks the cursor when keyboard input arrives after the mouse has been idle for a buffer time,
 * and unlocks it on any mouse movement or click. Update builds up idle time and checks for mouse
 * activity. InputHandler, subscribed in Start, decides whether to lock.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class MouseDisabler : MonoBehaviour
    {
        [SerializeField] private float timeBufferForMouseDisable = 0.5f;
        
        /// <summary>
        /// Seconds since the last mouse movement or click. EnableMouse resets it to zero.
        /// </summary>
        private float timeSinceLastMouseUpdate;

        private bool _disableMouse;
        private bool DisableMouse
        {
            get => _disableMouse;
            set
            {
                // Returns early on no change, so the cursor is saved or warped only on real
                // transitions. Locking records the cursor position and unlocking warps back to it.
                if (_disableMouse == value) return;
                _disableMouse = value;

                if (!_disableMouse)
                {
                    Cursor.lockState = CursorLockMode.None;
                    Mouse.current.WarpCursorPosition(prevPosition);
                }
                else
                {
                    prevPosition = Mouse.current.position.ReadValue();
                    Cursor.lockState = CursorLockMode.Locked;
                }
            }
        }

        private Vector2 prevPosition;

        void Start()
        {
            if(App.InputManager != null)
                App.InputManager.OnInput += InputHandler;

            prevPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        }

        private void InputHandler(Key obj)
        {
            // With the default 0.5, a key press within half a second of mouse activity leaves the
            // cursor free.
            if (timeSinceLastMouseUpdate < timeBufferForMouseDisable) return;
            
            DisableMouse = true;
        }

        private void Update()
        {
            if (Mouse.current == null) return;

            var mouseDelta = Mouse.current.delta.ReadValue();
            var mouseLeftClick = Mouse.current.leftButton.ReadValue();
            var mouseRightClick = Mouse.current.rightButton.ReadValue();

            // Idle time grows only on frames with no movement and neither button pressed.
            if (mouseDelta.sqrMagnitude == 0  && mouseLeftClick == 0 && mouseRightClick == 0)
            {
                timeSinceLastMouseUpdate += Time.deltaTime;
            }
            
            EnableMouse();
        }

        private void EnableMouse()
        {
            var mouseDelta = Mouse.current.delta.ReadValue();
            var mouseLeftClick = Mouse.current.leftButton.ReadValue();
            var mouseRightClick = Mouse.current.rightButton.ReadValue();

            // Any movement or press unlocks the cursor and restarts the idle timer.
            if (mouseDelta.sqrMagnitude != 0 || mouseLeftClick != 0 || mouseRightClick != 0)
            {
                DisableMouse = false;
                timeSinceLastMouseUpdate = 0;
            }
        }
    }
}
