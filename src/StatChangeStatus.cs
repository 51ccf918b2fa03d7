/*
 * Picks the icon for a stat row from its label. On Start it reads statName's text and assigns the
 * matching sprite field to statImage.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace wcbm
{
    public class StatChangeStatus : MonoBehaviour
    {
        public Sprite strength;
        public Sprite speed;
        public Sprite accuracy;
        public Sprite technique;
        public Sprite endurance;
        public Sprite blocking;
        public Sprite footwork;
        public Sprite reputation;

        public Image statImage;
        public TMP_Text statName;

        string comparison = "";


        private void Start()
        {
             // The label is read only once, in Start, so changing the text later does not change
             // the icon.
             comparison = statName.text;

            // Matching is exact and case-sensitive against these English names; any other text,
            // such as a localized label, leaves the image's sprite unchanged.
            switch(comparison)
            {
                case "Strength":
                    statImage.sprite = strength;
                    break;
                case "Speed":
                    statImage.sprite = speed;
                    break;
                case "Accuracy":
                    statImage.sprite = accuracy;
                    break;
                case "Technique":
                    statImage.sprite = technique;
                    break;
                case "Endurance":
                    statImage.sprite = endurance;
                    break;
                case "Blocking":
                    statImage.sprite = blocking;
                    break;
                case "Footwork":
                    statImage.sprite = footwork;
                    break;
                case "Reputation":
                    statImage.sprite = reputation;
                    break;
            }
        }
    }
}
