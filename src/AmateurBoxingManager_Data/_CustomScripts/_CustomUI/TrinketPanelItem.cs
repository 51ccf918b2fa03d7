/*
 * Fills one row of the trinket list from a Trinket: its name, how often it has been used against
 * the game-wide maximum, the date it was equipped, and a star count for its rarity. The owning
 * TrinketsSelectionLayout calls Setup after it creates the row, and the row sends its scroll
 * events back to that layout.
 */
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace wcbm
{
    public class TrinketPanelItem : MonoBehaviour, IScrollHandler
    {
        [SerializeField]
        private GameObject selectableObj;
        [SerializeField]
        private TMP_Text nameText;
        [SerializeField]
        private TMP_Text equipText;
        [SerializeField]
        private TMP_Text timesUsedText;
        [SerializeField]
        protected CanvasGroup[] stars;
        
        /// <summary>
        /// Set in Setup. OnScroll depends on it, so Setup must run before any scroll event reaches
        /// this row.
        /// </summary>
        private TrinketsSelectionLayout trinketsLayout;
        
        public GameObject GetSelectableObj() => selectableObj;
        public Trinket Trinket { get; private set; }

        public void Setup(Trinket trinket, TrinketsSelectionLayout layout)
        {
            trinketsLayout = layout;
            Trinket = trinket;

            // The labels and stars are filled only when TryGetText succeeds. On failure, Trinket
            // is still stored but the row keeps whatever its prefab showed.
            if (TrinketTextSO.TryGetText(trinket, out string trinketText, out string statText,
                    out Sprite trinketSprite, out int id))
            {
                nameText.text = trinketText;
            
                timesUsedText.text = LocalizationManager.RealtimeTextLocalization("Used:") + $" {Trinket.TimesUsed}/{App.GameManager.TRINKET_MAX_USES}";

                // A negative EquippedBoxerId means the trinket is not equipped, so the equip label
                // is cleared.
                if (trinket.EquippedBoxerId >= 0)
                {
                    // The month abbreviation, day and year are formatted with the en-US culture
                    // whatever the player's locale, then uppercased.
                    string date = trinket.EquippedDate.ToDateTime().ToString("MMM dd, yyyy", CultureInfo.GetCultureInfo("en-US")).ToUpper();
                    equipText.text =
                        LocalizationManager.RealtimeTextLocalization("Equipped on {equippedDate}").Replace("{equippedDate}", $"{date}");
                }
                else
                {
                    equipText.text = "";
                }

                for (int i = 0; i < stars.Length; i++)
                {
                    // Star i is shown when i is at most the rarity's integer value. A rarity of 0
                    // lights one star and a rarity of 2 lights three.
                    if (i <= (int) trinket.Rarity)
                        stars[i].alpha = 1f;
                    else
                        stars[i].alpha = 0f;
                }
            }
        }

        public void OnScroll(PointerEventData eventData)
        {
            trinketsLayout.OnScroll(eventData);
        }
    }
}
