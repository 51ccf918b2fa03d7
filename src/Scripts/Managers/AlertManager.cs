using System;
using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// A manager class to handle the creation of alert popups.
    /// <see cref="Popup"/>
    /// </summary>
    public class AlertManager : MonoBehaviour
    {
        /// <summary>
        /// Parent transform for every instantiated popup.
        /// </summary>
        [SerializeField] private Transform root = null;
        [SerializeField] private PopupAlert popupAlert = null;
        [SerializeField] private PopupPrompt popupPrompt = null;
        [SerializeField] private PopupPaymentPrompt popupPayment = null;

        /// <summary>
        /// True while a popup is shown. Every Show method sets it, and ShowPrompt and ShowPayment
        /// refuse to open while it is true.
        /// </summary>
        public bool IsOpen = false;

        private void Update()
        {
            // While a popup is open, any selection the input manager picks up is cleared every
            // frame, so navigation cannot land on objects behind the popup.
            if (IsOpen && App.InputManager.GetCurrentSelection())
            {
                App.InputManager.ClearSelection();
            }
        }

        /// <summary>
        /// Shows an alert with input
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="confirm"></param>
        /// <param name="onConfirm"></param>
        /// <param name="onCloseSelectedObj"></param>
        public void ShowAlert(string title, string message, string confirm = "Continue", Action onConfirm = null, GameObject onCloseSelectedObj = null, bool blockInput = false, bool bypass = false, bool hideButton = false, bool isInstant = false)
        {
            // Only one popup at a time. A second alert is dropped, and its onConfirm never runs,
            // unless bypass is set, in which case it opens on top.
            if (IsOpen && !bypass)
                return;

            App.AudioManager.PlaySfx("window pop in", volume: 0.7f);
            App.GameManager.CurrentSceneController.BlockInput = true;
            // CreatePopup stores the current selection and clears it before the popup exists. The
            // texts are localized only after that.
            var alert = CreatePopup(popupAlert) as PopupAlert;
            title = LocalizationManager.RealtimeTextLocalization(title);
            message = LocalizationManager.RealtimeTextLocalization(message);
            // The default button labels go through the same localization as caller text.
            confirm = LocalizationManager.RealtimeTextLocalization(confirm);
            // Set before the popup's own ShowAlert runs, so anything that call triggers already
            // sees a popup as open.
            IsOpen = true;
            alert.ShowAlert(title, message, confirm, onConfirm, onCloseSelectedObj, blockInput, hideButton, isInstant);
        }

        /// <summary>
        /// Shows a prompt with input
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="confirm"></param>
        /// <param name="decline"></param>
        /// <param name="onConfirm"></param>
        /// <param name="onDecline"></param>
        /// <param name="reselect"></param>
        public void ShowPrompt(string title, string message, string confirm = "Confirm", string decline = "Decline", Action onConfirm = null, Action onDecline = null, GameObject reselect = null)
        {
            // Unlike ShowAlert there is no bypass. While any popup is open the prompt is dropped
            // silently and neither callback is ever invoked.
            if (IsOpen)
                return;

            App.AudioManager.PlaySfx("window pop in", volume: 0.7f);
            var prompt = CreatePopup(popupPrompt) as PopupPrompt;
            title = LocalizationManager.RealtimeTextLocalization(title);
            message = LocalizationManager.RealtimeTextLocalization(message);
            confirm = LocalizationManager.RealtimeTextLocalization(confirm);
            decline = LocalizationManager.RealtimeTextLocalization(decline);
            IsOpen = true;
            prompt.ShowPrompt(title, message, confirm, decline, onConfirm, onDecline, reselect);
        }

        /// <summary>
        /// Shows a payment prompt with input
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="cost"></param>
        /// <param name="confirm"></param>
        /// <param name="decline"></param>
        /// <param name="onResult"></param>
        /// <param name="onDecline"></param>
        /// <param name="reselect"></param>
        public void ShowPayment(string title, string message, int cost, string confirm = "Confirm", string decline = "Decline", Action<bool> onResult = null, Action onDecline = null, GameObject reselect = null)
        {
            // Same single-popup rule: when rejected, onResult and onDecline never fire.
            if (IsOpen)
                return;

            App.AudioManager.PlaySfx("window pop in", volume: 0.7f);
            var prompt = CreatePopup(popupPayment) as PopupPaymentPrompt;
            title = LocalizationManager.RealtimeTextLocalization(title);
            message = LocalizationManager.RealtimeTextLocalization(message);
            confirm = LocalizationManager.RealtimeTextLocalization(confirm);
            decline = LocalizationManager.RealtimeTextLocalization(decline);
            IsOpen = true;
            // The cost is forwarded unlocalized to the payment popup, which owns reporting the
            // outcome through onResult.
            prompt.ShowMessage(title, message, confirm, decline, cost, onResult, onDecline, reselect);
        }

        /// <summary>
        /// Create a popup of the given type and displays it on the screen
        /// </summary>
        /// <param name="popupPrefab">The popup prefab to use</param>
        /// <returns>The created popup class</returns>
        private Popup CreatePopup(Popup popupPrefab)
        {
            App.AudioManager.PlaySfx("window pop in");
            // Clear the current input
            App.GameManager.CurrentSceneController.BlockInput = true;
            // The selection must be stored before it is cleared on the next line, otherwise the
            // stored value would be null.
            App.InputManager.StoreCurrentSelection();
            Debug.Log(string.Format("Last selection is {0}.", App.InputManager.LastSelection));
            App.InputManager.StoreSelection(null);

            // Instantiated as a child of root. The caller casts the result to the concrete popup
            // type.
            return Instantiate(popupPrefab, root);
        }
    }
}
