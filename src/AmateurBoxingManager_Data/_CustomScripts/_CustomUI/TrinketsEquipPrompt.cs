/*
 * Modal popup that asks the player to confirm equipping or unequipping a trinket. ShowMessage
 * blocks the scene's input, shows the popup and sets the title and button to "Equip" or "Unequip".
 * It fills in the trinket and boxer names and stores the confirm and decline callbacks. Enter and
 * Escape, or the matching buttons, close the popup through the base Popup's ClosePopup, and
 * confirm passes its callback to ClosePopup.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace wcbm
{
    public class TrinketsEquipPrompt : Popup
    {
        [SerializeField] private TMP_Text equipButtonText;
        [SerializeField]
        private TMP_Text trinketName;
        [SerializeField]
        private TMP_Text boxerName;

        /// <summary>
        /// Each ShowMessage call replaces both callbacks, so only the most recent request is
        /// answered.
        /// </summary>
        System.Action _onConfirmed;
        System.Action _onDeclined;

        bool isEquipping;
        public void ShowMessage(Trinket trinket, bool equip, System.Action onConfirm, Boxer boxer = null, System.Action onDecline = null)
        {
            // The scene's input stays blocked while the popup is open.
            App.GameManager.CurrentSceneController.BlockInput = true;
            mCanDestroy = false;
            gameObject.SetActive(true);
            
            isEquipping = equip;
            string buttonName = equip ? "Equip" : "Unequip";
            title.text = buttonName;
            equipButtonText.text = buttonName;

            if (TrinketTextSO.TryGetText(trinket, out string trinketText, out string statText,
                    out Sprite trinketSprite, out int id))
            {
                trinketName.text = trinketText;
            }

            // When unequipping an equipped trinket, the boxer is looked up by the trinket's
            // EquippedBoxerId and replaces any boxer passed in. If no owned boxer matches, the
            // label reads "None".
            if (trinket.EquippedBoxerId > 0 && !equip)
                boxer = GameData.GetOwnedBoxers().FirstOrDefault(x => x.GetId() == trinket.EquippedBoxerId);

            boxerName.text = boxer == null ? "None" : boxer.GetFullName();

            _onConfirmed = onConfirm;
            _onDeclined = onDecline;
        }

        protected override void InputHandler(Key key)
        {
            switch (key)
            {
                case Key.Enter:
                    // Enter confirms and Escape declines; the popup ignores every other key.
                    OnSelectConfirm();
                    break;
                case Key.Escape:
                    OnSelectDecline();
                    break;
            }
        }

        public void OnSelectConfirm()
        {
            // The confirm callback goes to ClosePopup, not invoked here, so it runs as part of
            // closing.
            ClosePopup(_onConfirmed);
        }
        
        public void OnSelectDecline()
        {
            // The decline callback runs before the popup closes and is skipped when none was
            // given.
            _onDeclined?.Invoke();
            ClosePopup();
        }
    }
}
