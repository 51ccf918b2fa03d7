/*
 * Lets on-screen UI buttons stand in for keyboard input. Each public method plays the same "UI
 * select 2" sound at 0.7 volume, then raises App.InputManager.OnInput with one fixed key, so
 * listeners such as EndOfRoundUI's InputHandler react as if that key was pressed. Left/Right send
 * the arrow keys, Submit sends Enter, Secondary sends Space, Back sends Escape, Delete sends
 * Backspace, the shoulders send Q/E, North sends C and East sends X.
 */
using UnityEngine;

namespace wcbm
{
    public class InputInvoker : MonoBehaviour
    {
        public void Invoke_Left()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f);
            // The null-conditional raise skips the event when nothing is subscribed, but the sound
            // has already played by then.
            App.InputManager.OnInput?.Invoke(UnityEngine.InputSystem.Key.LeftArrow);
        }

        public void Invoke_Right()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f);
            App.InputManager.OnInput?.Invoke(UnityEngine.InputSystem.Key.RightArrow);
        }

        public void Invoke_Submit()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f);
            // EndOfRoundUI reacts only to Enter, which runs its Submit, so this is the method that
            // confirms choices in that window.
            App.InputManager.OnInput?.Invoke(UnityEngine.InputSystem.Key.Enter);
        }

        public void Invoke_Secondary()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f);
            App.InputManager.OnInput?.Invoke(UnityEngine.InputSystem.Key.Space);
        }

        public void Invoke_Back()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f);
            App.InputManager.OnInput?.Invoke(UnityEngine.InputSystem.Key.Escape);
        }

        public void Invoke_Delete()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f);
            App.InputManager.OnInput?.Invoke(UnityEngine.InputSystem.Key.Backspace);
        }

        public void Invoke_LeftShoulder()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f);
            App.InputManager.OnInput?.Invoke(UnityEngine.InputSystem.Key.Q);
        }

        public void Invoke_RightShoulder()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f);
            App.InputManager.OnInput?.Invoke(UnityEngine.InputSystem.Key.E);
        }

        public void Invoke_North()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f);
            App.InputManager.OnInput?.Invoke(UnityEngine.InputSystem.Key.C);
        }

        public void Invoke_East()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f);
            App.InputManager.OnInput?.Invoke(UnityEngine.InputSystem.Key.X);
        }
    }
}
