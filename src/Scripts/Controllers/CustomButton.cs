/*
 * A Unity UI Button that tracks whether the pointer is over it. On pointer entry it plays a hover
 * sound, unless the sound is turned off or the button is not interactable, and then raises
 * OnPointerEntered for other code.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace wcbm
{
    public class CustomButton : Button
    {
        public Action OnPointerEntered;

        private bool isPointerOnButton;
        private bool disableHoverSound;

        public bool IsPointerOnButton()
        {
            return isPointerOnButton;
        }

        public void SetDisableHoverSound(bool value)
        {
            disableHoverSound = value;
        }

        /// <summary>
        /// Shows the button in its normal state, e.g. while the mouse is held down outside of it.
        /// </summary>
        public void TransitionToNormalState()
        {
            // Passing false for instant lets the button's configured transition fade or animate
            // rather than jump.
            DoStateTransition(SelectionState.Normal, false);
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            // Calls the base first so the Selectable still handles its own highlight state.
            base.OnPointerEnter(eventData);
            isPointerOnButton = true;

            // The AudioManager check lets buttons work before the audio system exists. The event
            // still fires without the sound.
            if (!disableHoverSound && interactable && App.AudioManager != null)
            {
                App.AudioManager.PlaySfx("UI mouse hover 2", .7f);
            }

            OnPointerEntered?.Invoke();
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            isPointerOnButton = false;
        }
    }
}
