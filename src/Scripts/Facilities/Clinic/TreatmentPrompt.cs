/*
 * Confirmation popup for a clinic treatment that shows the boxer, the treatment name and the cost,
 * and blocks scene input while open. Enter runs the confirm callback and then charges the cost if
 * cash allows. The popup then closes and reports to onResult whether payment was made. With too
 * little cash it shows an alert and reports unpaid after closing. Escape closes the popup and
 * calls only the decline callback.
 */
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class TreatmentPrompt : Popup
    {
        // Alert result
        private Action<bool> _onResult;
        private Action _onConfirm;
        private Action _onDeclined;

        private int _cost;

        // Paid with?
        private bool _paid;

        public void ShowMessage(string fullName,ClinicTreatmentSO treatmentSO, 
            Action<bool> onResult = null, Action onConfirm = null, Action onDecline = null)
        {
            gameObject.SetActive(true);
            // Blocks the current scene's input so the layout below ignores keys while the prompt
            // is open.
            App.GameManager.CurrentSceneController.BlockInput = true;
            mCanDestroy = false;

            _cost = treatmentSO.GetCost();

            _onResult = onResult;
            _onConfirm = onConfirm;
            _onDeclined = onDecline;

            // The key text holds a literal backslash-n sequence, which is turned into real line
            // breaks. The placeholders are replaced after localization, so translations must keep
            // them intact.
            StringBuilder sb = new StringBuilder(LocalizationManager.RealtimeTextLocalization("Make {fullName} undergo {treatmentSO.treatmentName}?\\n\\nThis costs ${_cost}\\n\\nBoxers can only be treated once per day."));
            sb.Replace("\\n\\n", "\n\n").Replace("\\n\\n", "\n\n");
            sb.Replace("{fullName}", fullName);
            sb.Replace("{treatmentSO.treatmentName}", LocalizationManager.RealtimeTextLocalization(treatmentSO.treatmentName));
            sb.Replace("{_cost}", _cost.ToString());

            body.text = sb.ToString();
        }

        private void OnSelectConfirm()
        {
            // Called before the cash check, so the callback still sees the balance from before the
            // charge.
            _onConfirm?.Invoke();

            if (GameData.GetCash() >= _cost)
            {
                App.GameManager.DebitMoney(_cost);

                _paid = true;

                App.AudioManager.PlaySfx("UI-enter confirm");
                ClosePopup(OnClosed);
            }
            else
            {
                // Stops this prompt from handling Enter or Escape while the alert is up. When the
                // alert is dismissed the popup closes and reports unpaid.
                App.InputManager.OnInput -= InputHandler;
                _paid = false;

                App.AlertManager.ShowAlert("Cash", "Not enough money...", "Continue", 
                () =>
                {
                    ClosePopup(OnClosed);
                }, 
                null, false, true);
            }
        }

        /// <summary>
        /// Declining never calls onResult. Only the decline callback runs.
        /// </summary>
        private void OnSelectDecline()
        {
            ClosePopup(_onDeclined);
        }

        private void OnClosed()
        {
            _onResult?.Invoke(_paid);
        }

        /// <summary>
        /// Enter confirms and Escape declines. Other keys are ignored.
        /// </summary>
        protected override void InputHandler(Key key)
        {
            if (key == Key.Enter)
            {
                OnSelectConfirm();
            }
            if (key == Key.Escape)
            {
                OnSelectDecline();
            }
        }
    }
}
