/*
 * Fills one summary report row with a boxer's previous value, current value and the change between
 * them. Setup handles a stat attribute and falls back to reputation for None. SetupReputationValue
 * compares PreviousReputation with the current reputation. Both pass their numbers to UpdateUI,
 * which formats and colours them.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace wcbm
{
    /// <summary>
    /// Used to show Previous and Current stats of the boxer in the Summary UI
    /// </summary>
    public class SummaryReportStats : MonoBehaviour
    {
        [SerializeField] private TMP_Text statsName;
        [SerializeField] private TMP_Text statsPreviousValue;
        [SerializeField] private TMP_Text statsCurrentValue;
        [SerializeField] private TMP_Text statsChange;
        [SerializeField] private Color positiveColor;
        [SerializeField] private Color negativeColor;

        public void Setup(Boxer boxer, BoxerAttributes boxerAttributes)
        {
            // For None both values are the current reputation, so the change is zero. Without
            // PreviousStats the current stat is used for both values, which also gives zero change
            // and an empty change label.
            float previousValue = boxerAttributes == BoxerAttributes.None
                ? boxer.GetReputation()
                : (boxer.PreviousStats != null
                    ? boxer.PreviousStats[boxerAttributes]
                    : boxer.GetStatValueByBoxerAttributes(boxerAttributes));
            float currentValue = boxerAttributes == BoxerAttributes.None
                ? boxer.GetReputation()
                : boxer.GetStatValueByBoxerAttributes(boxerAttributes);
            float diffValue = currentValue - previousValue;
            
            statsName.text = LocalizationManager.RealtimeTextLocalization(boxerAttributes.ToString());

            UpdateUI(previousValue, currentValue, diffValue);
        }
        
        public void SetupReputationValue(Boxer boxer)
        {
            float previousValue = boxer.PreviousReputation;
            float currentValue = boxer.GetReputation();
            float diffValue = currentValue - previousValue;
            
            statsName.text = LocalizationManager.RealtimeTextLocalization("Reputation");

            UpdateUI(previousValue, currentValue, diffValue);
        }

        private void UpdateUI(float previousValue, float currentValue, float diffValue)
        {
            // Values of 100 or more show one decimal and smaller ones show two; for example, 99.5
            // shows as 99.50 and 100 as 100.0.
            if (previousValue >= 100)
            {
                statsPreviousValue.text = previousValue.ToString("F1");
            }
            else
            {
                statsPreviousValue.text = previousValue.ToString("F2");
            }
            
            if (currentValue >= 100)
            {
                statsCurrentValue.text = currentValue.ToString("F1");
            }
            else
            {
                statsCurrentValue.text = currentValue.ToString("F2");
            }
            
            // A rise gets an explicit plus sign and the positive colour; a drop already carries
            // its minus sign from ToString. For example, 10.25 to 12 shows (+1.75). An exact zero
            // clears the text and leaves its colour unchanged.
            if (diffValue > 0)
            {
                statsChange.text = "(+" + diffValue.ToString("F2") + ")";
                statsChange.color = positiveColor;
            }
            else if (diffValue < 0)
            {
                statsChange.text = "(" + diffValue.ToString("F2") + ")";
                statsChange.color = negativeColor;
            }
            else
            {
                statsChange.text = "";
            }
            
            
        }
    }
}
