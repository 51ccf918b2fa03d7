/*
 * This popup announces a trinket the player has just gained. UpdateTrinket reads the localized
 * name, description and icon from TrinketTextSO and marks the trinket as presented. OnEnable plays
 * two sound effects, sets isOpen and hooks into keyboard input. Enter closes the prompt and Tab
 * opens the trinkets screen. Closing runs the one-shot onClosePrompt callback, plays the Outro
 * trigger and turns the object off after 1.3 seconds.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class NewTrinketPromptUI : MonoBehaviour
    {
        [SerializeField]
        protected TextMeshProUGUI trinketName = default;
        [SerializeField]
        protected TextMeshProUGUI trinketDescription = default;
        [SerializeField]
        protected Image trinketIcon = default;
        [SerializeField]
        protected Animator anim = default;
        [SerializeField]
        protected OfficeSceneController sceneController = default;
        public Action onClosePrompt;
        /// <summary>
        /// This is true from OnEnable until DeactivateObject finishes, including the 1.3 second
        /// Outro delay.
        /// </summary>
        public bool isOpen;

        private void OnEnable()
        {
            App.AudioManager.PlaySfx("got a trinket");
            App.AudioManager.PlaySfx("stamp");
            isOpen = true;
            if (App.InputManager != null)
            {
                App.InputManager.OnInput += InputHandler;
                App.InputManager.ClearSelection();
            }
        }
        private void OnDisable()
        {
            if (App.InputManager != null)
            {
                App.InputManager.OnInput -= InputHandler;
            }
        }
        private void InputHandler(Key key)
        {
            switch (key)
            {
                case Key.Enter:
                    ClosePrompt();
                    break;
                // Tab opens the trinkets screen but does not close this prompt or run its
                // callback.
                case Key.Tab:
                    GoToTrinkets();
                    break;
                default:
                    break;
            }
        }
        public void GoToTrinkets()
        {
            sceneController.OpenTrinketsUI();
        }
        public void ClosePrompt()
        {
            App.AudioManager.PlaySfx("UI-enter confirm");
            App.InputManager.ClearSelection();
            onClosePrompt?.Invoke();
            // The callback is cleared after it runs, so a later close does not run it again.
            onClosePrompt = null;
            anim.SetTrigger("Outro");
            StartCoroutine(DeactivateObject());
        }
        public IEnumerator DeactivateObject()
        {
            yield return new WaitForSeconds(1.3f);
            isOpen = false;
            gameObject.SetActive(false);
        }
        public void UpdateTrinket(Trinket trinket)
        {
            string localizedName;
            string localizedText;
            Sprite iconSprite;
            // The fourth output of TryGetText is not used here.
            int _;
            // If the lookup fails, the fields keep their earlier contents and wasPresented is not
            // set.
            if (TrinketTextSO.TryGetText(trinket, out localizedName, out localizedText, out iconSprite, out _))
            {
                this.trinketName.text = localizedName;
                this.trinketDescription.text = localizedText;
                this.trinketIcon.sprite = iconSprite;
                // The trinket is only marked as presented once its text and icon have been shown.
                trinket.wasPresented = true;
            }
        }
    }
}
