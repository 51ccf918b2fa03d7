/*
 * A single-button alert popup. ShowAlert fills the title, body and button label, and stores the
 * confirm callback, the blockInput flag and an optional object to refocus. Enter, Escape or the
 * button then closes the alert through the base ClosePopup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using TMPro;

namespace wcbm {

    public class PopupAlert : Popup
    {

        [SerializeField] private TMP_Text confirm;
        [SerializeField] private Button confirmButton;
        
        private System.Action onConfirmed;
        private GameObject reselectObj;
        
        public void ShowAlert(string title, string message, string confirm, System.Action onConfirm = null, GameObject reselect = null, bool blockInput = false, bool hideButton = false, bool isInstant = false)
        {
            this.title.text = title;
            body.text = message;
            this.confirm.text = confirm;

            onConfirmed = onConfirm;
            this.blockInput = blockInput;
            confirmButton.onClick.AddListener(OnSelectConfirm);
            confirmButton.gameObject.SetActive(!hideButton);

            if (isInstant && mAnimator != null)
            {
                // Playing the intro on layer 0 at normalized time 1 jumps to its last frame, so
                // the alert appears without animating.
                mAnimator.Play(introAnim, 0, 1f);
            }
            
            // A null reselect keeps any object stored by an earlier call.
            if (reselect != null)
            {
                reselectObj = reselect;
            }
        }
        
        protected override void InputHandler(Key key)
        {
            if (key == Key.Enter || key == Key.Escape)
            {
                OnSelectConfirm();
            }
        }
        
        private void OnSelectConfirm()
        {
            ClosePopup(onConfirmed);
            
            // this reselect is called a bit after the popup is closed to allow for a fade in effect
            if (reselectObj != null)
            {
                // onConfirmed runs once the outro finishes, while this refocus is scheduled on the
                // scene controller 0.5 s from now.
                App.GameManager.CurrentSceneController.Scheduler(
                    () => { App.InputManager.StoreSelection(reselectObj); },
                    0.5f);
            }
        }
    }
}
