/*
 * Shows a fight's outcome as a stamp. For Winner, Loser or Draw it sets the matching sprite and
 * localizes the matching text field at call time.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace wcbm
{
    public class MatchResultStamp : MonoBehaviour
    {
        public Sprite winStamp;
        public Sprite loseStamp;
        public Sprite drawStamp;

        public Image stampImage;
        public TextMeshProUGUI stampTMPro;

        public string winText;
        public string loseText;
        public string drawText;
        public void SetResult(FightResult fightResult)
        {
            switch (fightResult)
            {
                case FightResult.Winner:
                    this.stampImage.sprite = this.winStamp;
                    this.stampTMPro.text = LocalizationManager.RealtimeTextLocalization(winText);
                    break;
                case FightResult.Loser:
                    this.stampImage.sprite = this.loseStamp;
                    this.stampTMPro.text = LocalizationManager.RealtimeTextLocalization(loseText);
                    break;
                case FightResult.Draw:
                    this.stampImage.sprite = this.drawStamp;
                    this.stampTMPro.text = LocalizationManager.RealtimeTextLocalization(drawText);
                    break;
                // Any other value only logs an error. The image and text keep whatever they showed
                // before.
                default:
                    Debug.LogError($"Fight Result has an unexpected value {fightResult}");
                    break;
            }
        }
    }
}
