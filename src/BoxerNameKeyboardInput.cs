/*
 * Lets the player rename the current boxer by typing or through an on-screen key grid. Start wires
 * each key button to AssignKey, BackspaceKey or Save according to its GameObject name, and it
 * hooks CheckRestrictedCharacters so that a non-letter typed last is removed. OnEnable makes the
 * field editable and focused only under the keyboard control scheme and otherwise highlights the
 * on-screen keys. In both cases it then loads the boxer's full name. Save normalizes the text and
 * asks for confirmation when it reads "Name Surname", and the confirm step rejects a name used by
 * an owned boxer before writing the name back. The inputConsumed flag, cleared every LateUpdate,
 * lets only one key action through per frame.
 */
using System.Collections;
using System.Text.RegularExpressions;

namespace wcbm
{
    using TMPro;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using NoxLibrary;

    /// <summary>
    /// Boxer Name Keyboard Input.
    /// Manages the information about the on-screen keyboard input for inserting the boxer name.
    /// </summary>
    public class BoxerNameKeyboardInput : LayoutController
    {
        /// <summary>
        /// Controller of the Recruiting Scene.
        /// </summary>
        public RecruitmentSceneController Controller => controller as RecruitmentSceneController;
        
        /// <summary>
        /// Copied into the input field's own limit in Start, and also checked by AssignKey and
        /// InputFieldFlashWarning to trigger the limit flash.
        /// </summary>
        [SerializeField] private int characterLimit = 24;

        private Button[] _keyButtons;

        [SerializeField] private TMP_InputField _inputField;

        [SerializeField] private Transform _keysParent;

        [SerializeField] private CustomizationBoxerName _boxerNameField;

        [SerializeField] private Image characterLimitFlash;
        protected int charIndex;

        /// <summary>
        /// Set by the first AssignKey or BackspaceKey call in a frame and cleared in LateUpdate, so
        /// any further key call in that frame is ignored.
        /// </summary>
        protected bool inputConsumed;

        private bool warningFlashing;

        protected void LateUpdate() => inputConsumed = false;

        #region Initialization

        protected override void Start()
        {
            _inputField.characterLimit = characterLimit;
            
            // The same key buttons are handed to the base class as its navigable selectables.
            selectables = _keysParent.GetComponentsInChildren<Button>();
            _keyButtons = _keysParent.GetComponentsInChildren<Button>();

            for (var i = 0; i < _keyButtons.Length; i++)
            {
                // Buttons are recognized by name: "Key_Backspace", "Key_Space", "Key_Save", or a
                // name whose first remaining character is A–Z. Any other button gets no listener.
                var keyID = _keyButtons[i].name.Replace("Key_", "");

                switch (keyID)
                {
                    case "Backspace":
                        _keyButtons[i].onClick.AddListener(() => BackspaceKey());
                        break;
                    case "Space":
                        _keyButtons[i].onClick.AddListener(() => AssignKey(" "));
                        break;
                    case "Save":
                        _keyButtons[i].onClick.AddListener(() => Save());
                        break;
                    default:
                        if (keyID[0] >= 'A' && keyID[0] <= 'Z')
                            _keyButtons[i].onClick.AddListener(() => AssignKey(keyID));
                        break;
                }
            }

            charIndex = _inputField.text.Length - 1;

            _inputField.onValueChanged.AddListener(CheckRestrictedCharacters);
        }

        private void CheckRestrictedCharacters(string text)
        {
            // Only the last character is checked, so only the newest appended character is
            // validated. For example, "Joe5" is cut to "Joe", and setting the text calls this
            // again with "Joe", which passes.
            charIndex = text.Length == 0 ? 0 : text.Length - 1;

            
            // Validation not required for space characters or empty strings
            if (string.IsNullOrEmpty(text) || char.IsWhiteSpace(text[charIndex]))
                return;
            
            // Check for restricted characters
            if (char.IsNumber(text[charIndex]) || !char.IsLetter(text[charIndex]))
            {
                _inputField.text = text.Remove(charIndex);
            }
        }

        protected override void OnEnable()
        {
            // For SelectablesSystem. (Only do this steps if the Keyboard Scheme is on).
            if (SingletonMB<InputManager>.Instance.GetControlScheme == WCBMControlScheme.Keyboard)
            {
                _inputField.interactable = true;
                // Anchor at the end and focus at 0 select the whole current text.
                _inputField.selectionStringAnchorPosition = _inputField.text.Length;
                _inputField.selectionStringFocusPosition = 0;

                // Activating the field is deferred to the end of the frame by SelectInputField.
                StartCoroutine(SelectInputField());
            }
            else
            {
                _inputField.interactable = false;
                // Under other schemes the field can't be typed into, and the stored last selection
                // is cleared before the base highlight is applied.
                App.InputManager.StoreLastSelection(null);

                HighlightSelectable();
            }

            // This runs after the scheme setup for both branches, so the field always opens with
            // the current boxer's full name.
            _inputField.text = Controller.CurrentBoxer.GetFullName();
        }

        private IEnumerator SelectInputField()
        {
            yield return new WaitForEndOfFrame();

            _inputField.ActivateInputField();
        }

        #endregion

        #region Save Customization and Confirmation Methods

        public void Save()
        {
            // The current selection is stored so that the alert callback ReselectLastInput can
            // return focus to it.
            App.InputManager.StoreCurrentSelection();

            // CheckNameInput also rewrites the field with normalized casing before the prompt or
            // alert is shown.
            if (CheckNameInput())
                App.AlertManager.ShowPrompt("Rename Boxer", "Do you confirm the name change?", "Confirm", "Decline",
                    OnConfirmCustomizationChanges, HighlightSelectable);
            else
                App.AlertManager.ShowAlert("Invalid Name",
                    "Please insert a Name and a Surname, separated by a single space.",
                    "Continue", App.InputManager.ReselectLastInput);
        }

        /// <summary>
        /// Submits the customization.
        /// Only saves if Selected Input Field is present.
        /// Else, invoke Button Click event.
        /// </summary>
        public override void Submit()
        {
            var selection = App.InputManager.GetCurrentSelection();

            // When the input field is selected, Submit saves. Otherwise the selected object must
            // carry a Button, whose click is invoked.
            if (selection.HasComponent<TMP_InputField>())
            {
                Save();
                return;
            }

            selection.GetComponent<Button>().onClick.Invoke();
        }

        public override void Back(Action callback = null)
        {
            base.Back(callback);
            Controller.BasePreviousLayout();
        }

        /// <summary>
        /// Method for going back to customization uses when using the default back button of the menu.
        /// </summary>
        public void BackToCustomization()
        {
            Back();
        }

        private void OnConfirmCustomizationChanges()
        {
            // This runs only after CheckNameInput accepted the text, which means exactly one space
            // and two parts, so nameSplit[0] and nameSplit[1] exist.
            var nameSplit = _inputField.text.Split(' ');

            foreach (var boxer in GameData.GetOwnedBoxers())
            {
                // The match is exact and case-sensitive on both name and surname against every
                // owned boxer.
                if (boxer.GetName().Equals(nameSplit[0]) && boxer.GetSurName().Equals(nameSplit[1]))
                {
                    App.AlertManager.ShowAlert("Invalid Name",
                        "You already have a boxer with this name. Please use a different name.", "Continue",
                        HighlightSelectable);
                    return;
                }
            }

            Controller.CurrentBoxer.SetName(nameSplit[0]);
            Controller.CurrentBoxer.SetSurName(nameSplit[1]);

            // The customization name display is refreshed before returning to the previous layout.
            _boxerNameField.SetBoxer(Controller.CurrentBoxer);

            Controller.GoToPreviousLayout();
        }

        private bool CheckNameInput()
        {
            var chars = _inputField.text.ToCharArray();

            var spaceCount = 0;
            var validCharacterCount = 0;

            // The loop stops right after a second space. validCharacterCount then excludes that
            // space, so the text is cut just before it. For example, "mary ann lee" becomes "Mary
            // Ann".
            for (var i = 0; i < chars.Length && spaceCount <= 1; i++)
            {
                validCharacterCount++;

                if (chars[i].Equals(' '))
                {
                    if (++spaceCount > 1)
                        validCharacterCount--;

                    continue;
                }

                // The first character and each character after a space are uppercased, and all
                // others are lowercased. For example, "jOHN sMITH" becomes "John Smith".
                chars[i] = i == 0 || chars[i - 1].Equals(' ') ? char.ToUpper(chars[i]) : char.ToLower(chars[i]);
            }

            _inputField.text = new string(chars).Substring(0, validCharacterCount);

            // Each part must be one uppercase letter followed by at least one lowercase letter, so
            // "Al B" fails, as does trailing text such as "John ".
            return Regex.IsMatch(_inputField.text, @"^([A-Z][a-z]+) ([A-Z][a-z]+)$");
        }
        #endregion


        #region AssignKeys

        private void AssignKey(string key)
        {
            // The limit check comes before inputConsumed, so a full field flashes the warning even
            // on a frame whose key input was already used.
            if (_inputField.text.Length >= characterLimit)
            {
                WarningFlash();
                return;
            }

            if (inputConsumed) return;
            inputConsumed = true;

            // Key strings arrive uppercase from the button names. Only the first letter of the
            // text, or one after a space, keeps its case, so pressing J, O, E gives "Joe".
            if (_inputField.text.Length == 0 || _inputField.text[_inputField.text.Length - 1] == ' ')
            {
                _inputField.text += key;
                return;
            }

            _inputField.text += key.ToLower();
        }

        #endregion

        #region Input Manager Methods

        private void BackspaceKey()
        {
            if (inputConsumed) return;
            inputConsumed = true;

            // Backspace on empty text leaves the text unchanged.
            _inputField.text = _inputField.text.Length > 0
                ? _inputField.text.Substring(0, _inputField.text.Length - 1)
                : _inputField.text;
        }

        /// <summary>
        /// This is a public entry point for flashing the limit warning when the field is already
        /// full.
        /// </summary>
        public void InputFieldFlashWarning()
        {
            if (_inputField.text.Length >= characterLimit)
            {
                WarningFlash();
                return;
            }
        }
        
        #endregion

        #region Limit Reach Flash

        private void WarningFlash()
        {
            // StopCoroutine by name only stops coroutines started by name, which is why
            // FlashWarning is started with a string. A running flash is stopped and restarted from
            // alpha 0.
            if (warningFlashing)
                StopCoroutine("FlashWarning");

            StartCoroutine("FlashWarning");
        }

        private IEnumerator FlashWarning()
        {
            warningFlashing = true;

            // Alpha is reset to 0 so every flash starts from invisible.
            characterLimitFlash.color = new Color(characterLimitFlash.color.r, characterLimitFlash.color.g,
                characterLimitFlash.color.b,
                0);

            // The warning fades up to 1 and then back to 0, stepping 0.1 per frame, which is about
            // ten frames each way.
            yield return FadeWarning(1f, 0.1f);
            yield return FadeWarning(0f, 0.1f);

            warningFlashing = false;
        }

        private IEnumerator FadeWarning(float targetAlpha, float delta)
        {
            var img = characterLimitFlash;

            if (img.color.a > targetAlpha)
            {
                // Steps can overshoot the target (0.95 to 1.05), so the final assignment below
                // snaps alpha to exactly the target.
                while (img.color.a > targetAlpha)
                {
                    img.color = new Color(img.color.r, img.color.g, img.color.b,
                        img.color.a - delta);
                    yield return null;
                }
            }
            else
            {
                while (img.color.a < targetAlpha)
                {
                    img.color = new Color(img.color.r, img.color.g, img.color.b,
                        img.color.a + delta);
                    yield return null;
                }
            }

            img.color = new Color(img.color.r, img.color.g, img.color.b, targetAlpha);
        }

        #endregion
    }
}
