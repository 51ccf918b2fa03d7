/*
 * Turns Unity Input System action messages into Key values sent through the OnInput delegate,
 * which scene controllers subscribe to. A direction fires once when pressed and repeats every 0.1
 * s once held for 0.5 s. Update times the hold and the KeyHold coroutine sends the repeats. Submit
 * and Back share a 0.25 s realtime lockout and the other buttons a 0.1 s one, and Back is also
 * refused during the shorter lockout. Each frame Update puts focus back on a stored selection when
 * nothing is selected, and it refreshes prompt icons for the current control scheme.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class InputManager : SingletonMB<InputManager>
    {
        /// <summary>
        /// Serialized, so the inspector value replaces the 0.25 s default.
        /// </summary>
        [SerializeField]
        private float antiSpamTimer = .25f;
        /// <summary>
        /// Not serialized; nothing shown here changes it from 0.1 s.
        /// </summary>
        private float antiSimultaneousButtonsTime = .1f;

        public Action<Key> OnInput;

        [SerializeField]
        private GameObject currentSelection;  // only for UI showing wich button is selected

        public GameObject LastSelection { get; set; }

        private WaitForSeconds holdWait;

        private Vector2 initDir;
        private Vector2 curDir;
        private bool wasHeld = false;
        private float holdCount;

        protected PlayerInput _playerInput;
        public WCBMControlScheme CurrentControls;
        /// <summary>
        /// Caches the PlayerInput on first access. Unity's bool conversion treats a destroyed
        /// component as missing, so it is fetched again.
        /// </summary>
        public PlayerInput GetPlayerInput => _playerInput ?
                _playerInput : _playerInput = GetComponent<PlayerInput>();
        public bool spamPrevention { get; private set; }
        public bool BlockInputManagerUpdate { get; set; } = false;
        public bool BlockDirectionals { get; set; } = false;

        public WCBMControlScheme GetControlScheme
        {
            get
            {
                if (GetPlayerInput && !string.IsNullOrEmpty(GetPlayerInput.currentControlScheme))
                {
                    // Enum.Parse needs the scheme name to match a WCBMControlScheme member exactly
                    // and throws otherwise. With no PlayerInput or no scheme name, Gamepad is
                    // returned.
                    return (WCBMControlScheme)Enum.Parse(typeof(WCBMControlScheme), GetPlayerInput.currentControlScheme);
                }
                return WCBMControlScheme.Gamepad;
            }
        }

        // Anti-simultaneous button press
        bool antiSimultaneousButtons = false;

        private void Start()
        {
            holdWait = new WaitForSeconds(0.15f);
            // The scheme is read from PlayerInput once here; afterwards ForTestingButtonArts can
            // overwrite it.
            CurrentControls = GetControlScheme;
        }

        void OnNavigate(InputValue value)
        {
            if (BlockDirectionals) { return; }

            initDir = value.Get<Vector2>();
            // Each new direction value restarts the 0.5 s hold timer, so changing direction ends
            // any repeat in progress.
            ResetMove(); // Reset the key calculations
            // DoNavigate needs an exact unit vector, so a diagonal such as (0.7, 0.7) sends no
            // key.
            DoNavigate(initDir);
        }
        void OnSubmit()
        {
            if (!spamPrevention)
            {
                OnInput?.Invoke(Key.Enter);
                // Submit checks only the spam lockout, so it can fire while the shorter
                // simultaneous-press lockout is active.
                StartCoroutine(SpamPrevention());
            }
        }
        void OnSecondary()
        {
            if (!antiSimultaneousButtons)
            {
                OnInput?.Invoke(Key.Space);
                StartCoroutine(SimultaneousPrevention());
            }
        }

        void OnLeftShoulder()
        {
            if (!antiSimultaneousButtons)
            {
                OnInput?.Invoke(Key.Q);
                StartCoroutine(SimultaneousPrevention());
            }
        }

        void OnRightShoulder()
        {
            if (!antiSimultaneousButtons)
            {
                OnInput?.Invoke(Key.E);
                StartCoroutine(SimultaneousPrevention());
            }
        }
        void OnEastButton()
        {
            if (!antiSimultaneousButtons)
            {
                OnInput?.Invoke(Key.X);
                StartCoroutine(SimultaneousPrevention());
            }
        }
        void OnNorthButton()
        {
            if (!antiSimultaneousButtons)
            {
                OnInput?.Invoke(Key.C);
                StartCoroutine(SimultaneousPrevention());
            }
        }

        void OnBack()
        {
            // Adding an anti simultaneous BUTTON PRESS:
            // if back button is not pressed while any other button is pressed...
            if (!spamPrevention && !antiSimultaneousButtons)
            {
                OnInput?.Invoke(Key.Escape);
                StartCoroutine(SpamPrevention());
            }
        }

        void OnDelete()
        {
            if (!antiSimultaneousButtons)
            {
                OnInput?.Invoke(Key.Delete);
                StartCoroutine(SimultaneousPrevention());
            }
        }
        void OnPoint()
        {
        }

        IEnumerator SpamPrevention()
        {
            spamPrevention = true;
            // Realtime waits ignore Time.timeScale, so the lockouts still run out while the game
            // is paused.
            yield return new WaitForSecondsRealtime(antiSpamTimer);
            spamPrevention = false;
        }

        IEnumerator SimultaneousPrevention()
        {
            antiSimultaneousButtons = true;
            yield return new WaitForSecondsRealtime(antiSimultaneousButtonsTime);
            antiSimultaneousButtons = false;
        }

        void Update()
        {
            ForTestingButtonArts();

            // Example: holding right sends one RightArrow from OnNavigate. After 0.5 s of
            // accumulated deltaTime, KeyHold starts and sends RightArrow every 0.1 s.
            if (initDir != Vector2.zero)
            {
                if (!wasHeld)
                {
                    holdCount += Time.deltaTime;

                    if (holdCount >= .5f)
                    {
                        wasHeld = true;
                        curDir = initDir;

                        StartCoroutine(KeyHold());
                    }
                }
            }
            else
            {
                if (wasHeld)
                {
                    // Resetting wasHeld ends KeyHold's loop after its current wait.
                    ResetMove();
                }
            }

            // Restore a selection when nothing is selected
            if (!EventSystem.current.currentSelectedGameObject && !App.TutorialManager.IsOpen && !App.AlertManager.IsOpen && !BlockInputManagerUpdate)
            {
                // currentSelection takes priority over LastSelection. Nothing is restored while a
                // tutorial or alert is open or BlockInputManagerUpdate is set.
                if (currentSelection)
                {
                    EventSystem.current.SetSelectedGameObject(currentSelection);
                }
                else if (LastSelection)
                {
                    EventSystem.current.SetSelectedGameObject(LastSelection);
                }
            }
        }

        IEnumerator KeyHold()
        {
            while (wasHeld)
            {
                yield return new WaitForSeconds(0.1f);
                // ResetMove also zeroes curDir, so a step that lands just after release matches no
                // direction and sends no key.
                DoNavigate(curDir);
            }
        }

        void ResetMove()
        {
            wasHeld = false;
            holdCount = 0;
            curDir = Vector2.zero;
        }

        void DoNavigate(Vector2 dir)
        {
            if (dir == Vector2.up)
            {
                OnInput?.Invoke(Key.UpArrow);
            }
            else if (dir == Vector2.down)
            {
                OnInput?.Invoke(Key.DownArrow);
            }
            else if (dir == Vector2.left)
            {
                OnInput?.Invoke(Key.LeftArrow);
            }
            else if (dir == Vector2.right)
            {
                OnInput?.Invoke(Key.RightArrow);
            }

            // The selection is read after the event, so it reflects whatever the handlers moved
            // focus to.
            currentSelection = GetCurrentSelection();
        }

        #region InputManagment

        public void ReselectLastInput()
        {
            EventSystem.current.SetSelectedGameObject(LastSelection);
        }

        public void StoreCurrentSelection()
        {
            LastSelection = EventSystem.current.currentSelectedGameObject;
        }

        public void StoreLastSelection(GameObject obj)
        {
            LastSelection = obj;
        }

        public void StoreSelection(GameObject obj)
        {
            currentSelection = obj;
            EventSystem.current.SetSelectedGameObject(obj);
        }

        public void ClearSelection()
        {
            // With currentSelection null, Update falls back to LastSelection when focus is empty.
            currentSelection = null;
            EventSystem.current.SetSelectedGameObject(null);
        }

        public GameObject GetCurrentSelection()
        {
            return EventSystem.current.currentSelectedGameObject;
        }

        // FOR TESTING WHILE NO MENUS DISPLAY THE BUTTON PROMPTS
        void ForTestingButtonArts()
        {
            // The digit keys 1 to 4 and 0 overwrite CurrentControls, whatever PlayerInput reports.
            if (Keyboard.current == null)
            {
                // no keyboard connected, keep the current scheme
            }
            else if (Keyboard.current.digit1Key.wasPressedThisFrame)
            {
                CurrentControls = WCBMControlScheme.Gamepad;
            }
            else if (Keyboard.current.digit2Key.wasPressedThisFrame)
            {
                CurrentControls = WCBMControlScheme.Playstation;
            }
            else if (Keyboard.current.digit3Key.wasPressedThisFrame)
            {
                CurrentControls = WCBMControlScheme.XBOX;
            }
            else if (Keyboard.current.digit4Key.wasPressedThisFrame)
            {
                CurrentControls = WCBMControlScheme.Switch;
            }
            else if (Keyboard.current.digit0Key.wasPressedThisFrame)
            {
                CurrentControls = WCBMControlScheme.Keyboard;
            }

            // This runs every frame, whether or not a key changed the scheme.
            ButtonIcons[] list = FindObjectsOfType<ButtonIcons>();
            foreach (var icon in list)
            {
                icon.ChangePromptIcons();
            }
        }
        #endregion
    }
}
