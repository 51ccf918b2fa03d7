/*
 * Shows a confirm/decline popup with no cost attached. ShowPrompt fills the texts, stores the two
 * callbacks and hooks both buttons, and Enter or Escape reach the same handlers as the buttons.
 * Confirming closes with the confirm callback. Declining closes with the decline callback, or with
 * the base DefaultDecline when none was given, and can then restore a stored selection.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace wcbm
{
    public class PopupPrompt : Popup
    {
        [SerializeField]
        private TMP_Text confirm;

        [SerializeField]
        private TMP_Text decline;

        [SerializeField]
        private Button confirmButton;

        [SerializeField]
        private Button declineButton;

        private Action onConfirmed;

        private Action onDeclined;
        
        private GameObject reselectObj = null;

        public void ShowPrompt(string title, string message, string confirm, string decline, Action onConfirm = null, Action onDecline = null, GameObject reselect = null)
        {
            this.title.text = title;
            this.body.text = message;
            this.confirm.text = confirm;
            this.decline.text = decline;
            onConfirmed = onConfirm;
            onDeclined = onDecline ?? DefaultDecline;

            confirmButton.onClick.AddListener(OnSelectConfirm);
            declineButton.onClick.AddListener(OnSelectDecline);
            if (reselect != null)
            {
                reselectObj = reselect;
            }
        }

        protected override void InputHandler(Key key)
        {
            switch (key)
            {
                case Key.Enter:
                    OnSelectConfirm();
                    break;

                case Key.Escape:
                    OnSelectDecline();
                    break;
            }
        }

        private void OnSelectConfirm()
        {
            // onConfirmed is null when ShowPrompt got no confirm callback, and it is passed to
            // ClosePopup as it is.
            ClosePopup(onConfirmed);
        }

        private void OnSelectDecline()
        {
            ClosePopup(onDeclined);
            
            if (reselectObj != null)
            {
                // After a decline, the reselect object goes to the input manager after a 0.5
                // delay; confirming never does this.
                App.GameManager.CurrentSceneController.Scheduler(
                    () => { App.InputManager.StoreSelection(reselectObj); }, 0.5f);
            }
        }
        
        /// <summary>
        /// Only plays the select sound; the decline action comes from the listener added in
        /// ShowPrompt.
        /// </summary>
        public void OnSelectDeclineButton()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f, 0);
        }

        public void OnSelectConfirmButton()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f, 0);
        }
    }
}
