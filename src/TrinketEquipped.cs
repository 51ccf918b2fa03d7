/*
 * Each frame while enabled, chooses the trinket icon from the stat name displayed in statName:
 * eight known names map to statIcon slots 0 to 7, and any other text uses slot 8, so statIcon
 * needs at least nine sprites.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class TrinketEquipped : MonoBehaviour
    {
        /// <summary>
        /// The slot order follows the switch below: Strength, Speed, Accuracy, Endurance, Blocking,
        /// Footwork, Technique, Reputation, then the fallback.
        /// </summary>
        public Sprite[] statIcon;
        public Image mainIcon;
        public TMP_Text statName;

        // Update is called once per frame
        void Update()
        {
            // Matches the exact displayed text with case, so a localized or differently cased name
            // gets the fallback icon.
            switch (statName.text){
                case "Strength":
                    mainIcon.sprite = statIcon[0];
                    break;

                case "Speed":
                    mainIcon.sprite = statIcon[1];
                    break;

                case "Accuracy":
                    mainIcon.sprite = statIcon[2];
                    break;
                
                case "Endurance":
                    mainIcon.sprite = statIcon[3];
                    break;
                
                case "Blocking":
                    mainIcon.sprite = statIcon[4];
                    break;
                
                case "Footwork":
                    mainIcon.sprite = statIcon[5];
                    break;
                
                case "Technique":
                    mainIcon.sprite = statIcon[6];
                    break;
                
                case "Reputation":
                    mainIcon.sprite = statIcon[7];
                    break;

                default:
                    mainIcon.sprite = statIcon[8];
                    break;               

            }
        }
    }
}
