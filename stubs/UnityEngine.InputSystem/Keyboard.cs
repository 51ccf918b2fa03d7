// Stand-in for UnityEngine.InputSystem.Keyboard (Input System): the one keyboard, always present, fed by PressAndRelease.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    // PressAndRelease is called through PlayerInput.SendAction by the engine's part. A press shows in the next frame.
    public class Keyboard : InputDevice
    {
        private readonly Dictionary<Key, KeyControl> keys = new Dictionary<Key, KeyControl>();

        private Keyboard()
            : base("Keyboard")
        {
            foreach (Key key in Enum.GetValues(typeof(Key)))
            {
                if (key != Key.None)
                {
                    // Keys are named by Key.ToString here ("Space", "Digit1"), while Unity names
                    // them "space" and "digit1".
                    keys[key] = new KeyControl(key, this);
                }
            }
            anyKey = new AnyKeyControl(this);
        }

        /// <summary>
        /// Never null in this stub; Unity's Keyboard.current is null when no keyboard is present.
        /// </summary>
        public static Keyboard current { get; } = new Keyboard();

        public IEnumerable<KeyControl> allKeys => keys.Values;

        public AnyKeyControl anyKey { get; }

        public KeyControl spaceKey => keys[Key.Space];
        public KeyControl backquoteKey => keys[Key.Backquote];
        public KeyControl backslashKey => keys[Key.Backslash];
        public KeyControl digit0Key => keys[Key.Digit0];
        public KeyControl digit1Key => keys[Key.Digit1];
        public KeyControl digit2Key => keys[Key.Digit2];
        public KeyControl digit3Key => keys[Key.Digit3];
        public KeyControl digit4Key => keys[Key.Digit4];

        internal void PressAndRelease(Key key)
        {
            keys[key].Press();
            keys[key].Release();
        }
    }
}
