/*
 * Handles keyboard and gamepad use of a connection panel with two pop-up prompts. It chooses which
 * button holds the selection from the buttons that are active, and submit callbacks move the
 * selection to the next step's button through the scene Scheduler. Enter closes the instruction
 * prompt or takes focus back from a text field. Escape closes the open prompt, otherwise closes
 * the panel, unblocks the options controls and returns the selection to the twitch prompt button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class MuxyApiPanel : MonoBehaviour
    {
        [Header("BUTTON REFERENCES")]
        [SerializeField] private CustomButton instructionButton;
        [SerializeField] private CustomButton installExtensionButton;
        [SerializeField] private CustomButton connectButton;
        [SerializeField] private CustomButton pollingButton;
        [SerializeField] private CustomButton disconnectButton;
        [SerializeField] private CustomButton openURLButton;
        [SerializeField] private CustomButton enablePollButton;
        [SerializeField] private CustomButton previousButton;
        [SerializeField] private CustomButton twitchPromptButton;
        
        [SerializeField] private TMP_InputField codeInput;
        [SerializeField] private TMP_InputField URLInput;
        [SerializeField] private TMP_InputField usernameInput;

        [Header("PROMPT")]
        [SerializeField] private GameObject instructionPrompt;
        [SerializeField] private GameObject pollingPrompt;

        CustomButton currentSelectedButton;
        
        private void OnEnable()
        {
            // If no input manager exists, nothing is subscribed, neither keys nor pointer hooks.
            // OnDisable has the same guard, so the subscribe and unsubscribe calls stay paired.
            if (App.InputManager == null) return;
            App.InputManager.OnInput += InputHandler;
            
            PickSelection();
            
            installExtensionButton.OnPointerEntered += OnPointerEnteredInstall;
            instructionButton.OnPointerEntered += OnPointerEnteredInstruction;
            connectButton.OnPointerEntered += OnPointerEnteredConnect;
        }

        private void OnDisable()
        {
            if (App.InputManager == null) return;
            App.InputManager.OnInput -= InputHandler;
            
            installExtensionButton.OnPointerEntered -= OnPointerEnteredInstall;
            instructionButton.OnPointerEntered -= OnPointerEnteredInstruction;
            connectButton.OnPointerEntered -= OnPointerEnteredConnect;
        }

        private void InputHandler(Key key)
        {
            switch (key)
            {
                case Key.Enter:
                    EnterButton();
                    break;
                case Key.Escape:
                    EscapeButton();
                    break;
            }
        }

        private void OnPointerEnteredInstall()
        {
            currentSelectedButton = installExtensionButton;
        }
        
        private void OnPointerEnteredInstruction()
        {
            currentSelectedButton = instructionButton;
        }
        
        private void OnPointerEnteredConnect()
        {
            currentSelectedButton = connectButton;
        }

        /// <summary>
        /// Each OnSubmit method stores a fixed button through Scheduler with a 0 argument, not
        /// directly. Connecting and enabling polling select the polling button, opening polling
        /// selects the open URL button, and disconnecting returns to the install button.
        /// </summary>
        public void OnSubmitConnect()
        {
            App.GameManager.CurrentSceneController.Scheduler(() => { App.InputManager.StoreSelection(pollingButton.gameObject); }, 0);
        }
        
        public void OnSubmitOpenPolling()
        {
            App.GameManager.CurrentSceneController.Scheduler(() => { App.InputManager.StoreSelection(openURLButton.gameObject); }, 0);
        }
        
        public void OnSubmitEnablePolling()
        {
            App.GameManager.CurrentSceneController.Scheduler(() => { App.InputManager.StoreSelection(pollingButton.gameObject); }, 0);
        }

        public void OnSubmitDisconnect()
        {
            App.GameManager.CurrentSceneController.Scheduler(() => { App.InputManager.StoreSelection(installExtensionButton.gameObject); }, 0);
        }

        private void EnterButton()
        {
            // The instruction prompt is checked before the input fields, so Enter while it is
            // shown only closes it.
            if (instructionPrompt.activeInHierarchy)
            {
                instructionPrompt.SetActive(false);
                PickSelection();
                return;
            }

            // Enter while any of the three input fields has focus hands the selection back to a
            // button through PickSelection. With no prompt and no focused field, Enter does
            // nothing here.
            if (codeInput.isFocused)
            {
                PickSelection();
                return;
            }

            if (URLInput.isFocused)
            {
                PickSelection();
                return;
            }
            
            if (usernameInput.isFocused)
            {
                PickSelection();
                return;
            }   
        }

        private void EscapeButton()
        {
            // Escape works in layers. It closes the instruction prompt first, then the polling
            // prompt, and only with neither open does it close the panel.
            if (instructionPrompt.activeInHierarchy)
            {
                instructionPrompt.SetActive(false);
                PickSelection();
                return;
            }

            if (pollingPrompt.activeInHierarchy)
            {
                pollingPrompt.SetActive(false);
                PickSelection();
                return;
            }
            
            gameObject.SetActive(false);
            // The OptionsController is looked up on every close. The panel leaves the options
            // controls blocked until here.
            FindObjectOfType<OptionsController>().blockOptionControls = false;
        
            App.InputManager.StoreSelection(twitchPromptButton.gameObject);
        }

        /// <summary>
        /// Shares EscapeButton, so with no prompt open this closes the whole panel.
        /// </summary>
        public void CloseInstruction()
        {
            EscapeButton();
        }

        public void OnSelectInstruction()
        {
            // The selection is cleared before a prompt is shown. PickSelection restores it when
            // Enter or Escape closes the prompt.
            App.InputManager.ClearSelection();
            instructionPrompt.SetActive(true);
        }
        
        public void OnSelectPolling()
        {
            App.InputManager.ClearSelection();
            pollingPrompt.SetActive(true);
        }

        private void PickSelection()
        {
            // The install button comes first, then the open URL button; the polling button is the
            // fallback. Only buttons active in the hierarchy are picked.
            if (installExtensionButton.gameObject.activeInHierarchy)
            {
                App.GameManager.CurrentSceneController.Scheduler(() =>
                {
                    App.InputManager.StoreSelection(installExtensionButton.gameObject);
                }, 0);
                return;
            }

            if (openURLButton.gameObject.activeInHierarchy)
            {
                App.GameManager.CurrentSceneController.Scheduler(() =>
                {
                    App.InputManager.StoreSelection(openURLButton.gameObject);
                }, 0);
                return;
            }

            App.GameManager.CurrentSceneController.Scheduler(() =>
            {
                App.InputManager.StoreSelection(pollingButton.gameObject);
            }, 0);
        }
    }
}
