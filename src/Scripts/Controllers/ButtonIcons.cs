/*
 * Swaps the sprite, size and caption of each on-screen prompt to match the active input scheme,
 * then forces the UI layout to rebuild so the resized prompts reflow. Start subscribes to the
 * player input's controls-changed event and schedules a first refresh 0.1 seconds later. Each
 * later scheme change runs the same refresh through OnChanged, and OnDestroy removes the
 * subscription. Icons are looked up by pairing each prompt's action type with a scheme in the
 * imageIcons table. Only keyboard prompts get text captions; for every other scheme the caption is
 * cleared so the glyph alone is shown.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.InputSystem.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class ButtonIcons : MonoBehaviour
    {
        /// <summary>
        /// One entry in the icon table: the sprite, plus the width and height applied to a prompt's
        /// RectTransform, for one action type under one scheme.
        /// </summary>
        [Serializable]
        public struct ControllerIcons
        {
            public InputType iconType;
            public WCBMControlScheme inputOrigin;
            public float width;
            public float height;
            public Sprite iconImage;
        }
        
        /// <summary>
        /// Binds an action type to the Image that displays its icon; buttonInfo is not read
        /// anywhere in this class.
        /// </summary>
        [Serializable]
        public struct PromptButton
        {
            public InputType buttonType;
            public Image button;
            public GameObject buttonInfo;
        }

        public List<PromptButton> buttons;
        public List<ControllerIcons> imageIcons;
        /// <summary>
        /// Extra layout roots that are rebuilt after the icons change; inactive ones are skipped.
        /// </summary>
        public RectTransform[] elements;

        private void Start()
        {
            InputManager.Instance.GetPlayerInput.onControlsChanged += OnChanged;
            // Invoke takes the method name as a string, so renaming ChangePromptIcons would
            // silently stop this delayed first refresh from running.
            Invoke("ChangePromptIcons", 0.1f);
        }

        private void OnDestroy()
        {
            // The manager may already be destroyed during teardown, so it is checked before
            // unsubscribing.
            if (InputManager.Instance != null)
                InputManager.Instance.GetPlayerInput.onControlsChanged -= OnChanged;
        }

        public void ChangePromptIcons()
        {
            // When the "CustomControlSchemes" pref is positive, CurrentControls is used; otherwise
            // GetControlScheme is. A pref that was never saved reads as 0, so the default path is
            // GetControlScheme.
            WCBMControlScheme inputType = (PlayerPrefs.GetInt("CustomControlSchemes") > 0) ?
                InputManager.Instance.CurrentControls : InputManager.Instance.GetControlScheme;

            switch (inputType)
			{
                case WCBMControlScheme.Keyboard:

                    foreach (var promptButton in buttons)
                    {
                        if (promptButton.button != null)
                        {
                            // If no table entry matches, FirstOrDefault returns a default struct:
                            // a null sprite and a width and height of 0. A missing entry therefore
                            // shrinks the prompt to nothing rather than throwing.
                            var data = imageIcons.FirstOrDefault(a => a.inputOrigin == WCBMControlScheme.Keyboard && a.iconType == promptButton.buttonType);
                            promptButton.button.sprite = data.iconImage;
                            promptButton.button.GetComponent<RectTransform>().SetWidth(data.width);
                            promptButton.button.GetComponent<RectTransform>().SetHeight(data.height);
                            AssignButtonText(promptButton);
                        }
                    }

                    break;

                // Generic gamepads reuse the XBOX entries, because the lookup below filters on
                // XBOX for both cases.
                case WCBMControlScheme.XBOX: case WCBMControlScheme.Gamepad:
                    foreach (var promptButton in buttons)
                    {
                        if (promptButton.button != null)
                        {
                            var data = imageIcons.FirstOrDefault(a => a.inputOrigin == WCBMControlScheme.XBOX && a.iconType == promptButton.buttonType);
                            promptButton.button.sprite = data.iconImage;
                            promptButton.button.GetComponent<RectTransform>().SetWidth(data.width);
                            promptButton.button.GetComponent<RectTransform>().SetHeight(data.height);
                            // On this path the prompt must have a child named "Button Text"
                            // carrying a TMP_Text.
                            promptButton.button.transform.Find("Button Text").GetComponent<TMP_Text>().text = "";
                        }
                    }
                    
                    break;

                case WCBMControlScheme.Playstation:

                    foreach (var promptButton in buttons)
                    {
                        if (promptButton.button != null)
                        {
                            var data = imageIcons.FirstOrDefault(a => a.inputOrigin == WCBMControlScheme.Playstation && a.iconType == promptButton.buttonType);
                            promptButton.button.sprite = data.iconImage;
                            promptButton.button.GetComponent<RectTransform>().SetWidth(data.width);
                            promptButton.button.GetComponent<RectTransform>().SetHeight(data.height);
                            promptButton.button.transform.Find("Button Text").GetComponent<TMP_Text>().text = "";
                        }
                    }

                    break;

                case WCBMControlScheme.Switch:

                    foreach (var promptButton in buttons)
                    {
                        if (promptButton.button != null)
                        {
                            var data = imageIcons.FirstOrDefault(a => a.inputOrigin == WCBMControlScheme.Switch && a.iconType == promptButton.buttonType);
                            promptButton.button.sprite = data.iconImage;
                            promptButton.button.GetComponent<RectTransform>().SetWidth(data.width);
                            promptButton.button.GetComponent<RectTransform>().SetHeight(data.height);
                            promptButton.button.transform.Find("Button Text").GetComponent<TMP_Text>().text = "";
                        }
                    }

                    break;
            }

            // The resizes above only take visual effect once layouts are rebuilt. This object's
            // own layout is rebuilt first, then each active listed element.
            if (elements != null) 
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(gameObject.GetRectTransform());
                foreach (RectTransform button in elements)
                {
                    if (button.gameObject.activeInHierarchy)
                        Rebuild(button);
                }
            }

            
        }

        /// <summary>
        /// Writes the keyboard key name into the prompt's "Button Text" child, and returns quietly
        /// if that child or its TMP_Text is absent. Action types not listed in the switch keep
        /// whatever text they already had.
        /// </summary>
        private void AssignButtonText(PromptButton promptButton) {
            var textObject = promptButton.button.transform.Find("Button Text")?.GetComponent<TMP_Text>();

            if (textObject == null)
                return;

            switch (promptButton.buttonType) {
                case InputType.Confirm:
                    textObject.text = "Enter";
                    break;
                case InputType.Cancel:
                    textObject.text = "Esc";
                    break;
                case InputType.Start:
                    textObject.text = "Space";
                    break;
                case InputType.Delete:
                    textObject.text = "Backspace";
                    break;
                case InputType.North:
                    textObject.text = "C";
                    break;
                case InputType.RightShoulder:
                    textObject.text = "E";
                    break;
                case InputType.LeftShoulder:
                    textObject.text = "Q";
                    break;
                case InputType.East:
                    textObject.text = "X";
                    break;
            }
        }

        void Rebuild(RectTransform button)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(button);
        }
        
        /// <summary>
        /// Matches the PlayerInput.onControlsChanged signature; the argument is ignored and the
        /// scheme is re-read from InputManager instead.
        /// </summary>
        private void OnChanged(PlayerInput obj)
        {
            ChangePromptIcons();
        }
    }
}
