/*
 * Shows a confirm/decline popup that charges a cost when confirmed. ShowMessage fills the texts,
 * stores the cost and callbacks, hooks both buttons and blocks scene input. Enter and Escape reach
 * the same handlers as the buttons. Confirming debits the cash if enough is held; otherwise it
 * shows an alert and closes after that alert. Both cases report the outcome through OnClosed.
 * Declining runs the decline callback instead of the result callback, then may restore a stored
 * selection.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace wcbm
{
    public class PopupPaymentPrompt : Popup
    {
        [SerializeField]
        private TMP_Text confirm;

        [SerializeField]
        private TMP_Text decline;

        [SerializeField]
        private Button confirmButton;

        [SerializeField]
        private Button declineButton;

        private Action<bool> _onResult;

        private Action _onDeclined;

        private int _cost;

        private bool _paid;
        
        private GameObject reselectObj = null;

        /// <summary>
        /// onDecline falls back to the base DefaultDecline when null, and reselect is stored only
        /// when one is given.
        /// </summary>
        public void ShowMessage(string title, string message, string confirm, string decline, int cost, Action<bool> onResult = null, Action onDecline = null, GameObject reselect = null)
        {
            this.title.text = title;
            this.body.text = message;
            this.confirm.text = confirm;
            this.decline.text = decline;
            _cost = cost;
            _onResult = onResult;
            _onDeclined = onDecline ?? DefaultDecline;

            confirmButton.onClick.AddListener(OnSelectConfirm);
            declineButton.onClick.AddListener(OnSelectDecline);

            App.GameManager.CurrentSceneController.BlockInput = true;
            mCanDestroy = false;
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
            // The check is inclusive: with a cost of 50, holding exactly 50 pays and leaves 0,
            // while holding 40 shows the alert and reports false.
            if (GameData.GetCash() >= _cost)
            {
                // The handler is unsubscribed before closing, so further Enter or Escape presses
                // no longer reach this popup.
                App.InputManager.OnInput -= InputHandler;
                App.GameManager.DebitMoney(_cost);
                _paid = true;
                ClosePopup(OnClosed);
            }
            else
            {
                App.InputManager.OnInput -= InputHandler;
                _paid = false;
                App.AlertManager.ShowAlert("Cash", "Not enough money...", "Continue",
                    () => ClosePopup(OnClosed), null, true, true);
            }
        }

        private void OnSelectDecline()
        {
            App.InputManager.OnInput -= InputHandler;
            ClosePopup(_onDeclined);

            if (reselectObj != null)
            {
                // The stored object goes back to the input manager after a 0.5 delay, not at once;
                // confirming never does this.
                App.GameManager.CurrentSceneController.Scheduler(
                    () => { App.InputManager.StoreSelection(reselectObj); }, 0.5f);
            }
        }

        /// <summary>
        /// Only plays the select sound; the decline itself comes from the listener added in
        /// ShowMessage.
        /// </summary>
        public void OnSelectDeclineButton()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f, 0);
        }

        public void OnSelectConfirmButton()
        {
            App.AudioManager.PlaySfx("UI select 2", 0.7f, 0);
        }

        private void OnClosed()
        {
            _onResult?.Invoke(_paid);
        }
    }
}
