/*
 * Fills one row of the fight advertisement list for a booked fight, showing the boxer's name and
 * portrait and an ad price and reputation gain read from a per-rank table. Setup must run before
 * ReputationGain and AdsCost are read, since it is what sets them.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class FightAdsItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject activeObj;

        [SerializeField]
        private TMP_Text textBoxerName;
        [SerializeField]
        private TMP_Text textReputation;
        [SerializeField]
        private TMP_Text textCost;
    
        [SerializeField]
        private GameObject purchaseButton;
    
        [SerializeField]
        private BoxerPortrait boxerPortrait;

        public GameObject PurchaseButton => purchaseButton;
        public Button AdButton => purchaseButton.GetComponent<Button>();
        public int ReputationGain => reputationGain;
        public int AdsCost => adsCost;

        private int reputationGain;
        private int adsCost;

        public void Setup(FightEvent fightEvent)
        {
            // First throws if no owned boxer has the fight's scheduled boxer id.
            var boxer = GameData.GetOwnedBoxers().First(b => b.GetId() == fightEvent.fight.scheduledBoxerId);
            textBoxerName.text = boxer.GetFullName();
            boxerPortrait.UpdatePortrait(boxer);
        
            SetAdsType(boxer);
        }

        private void SetAdsType(Boxer boxer)
        {
            // simply by checking if it is higher ranked or not since the risk is higher if the boxer is higher ranked or involved in high profile fights
            switch (boxer.GetBoxerRank())
            {
                // Reputation gain doubles at each rank, from 1 up to 32, while the cost climbs
                // from 150 to 2000.
                case BoxerTier.Amateur:
                    reputationGain = 1;
                    adsCost = 150;
                    break;
                case BoxerTier.Novice:
                    reputationGain = 2;
                    adsCost = 300;
                    break;
                case BoxerTier.Bronze:
                    reputationGain = 4;
                    adsCost = 550;
                    break;
                case BoxerTier.Silver:
                    reputationGain = 8;
                    adsCost = 900;
                    break;
                case BoxerTier.Gold:
                    reputationGain = 16;
                    adsCost = 1200;
                    break;
                case BoxerTier.WorldClass:
                    reputationGain = 32;
                    adsCost = 2000;
                    break;
            }

            // While the Charm and Charisma daily event is active, the cost is cut by a quarter and
            // rounded down, e.g. 550 becomes 412 and 900 becomes 675.
            if (DailyEventManager.CharmAndCharisma.IsActive())
                adsCost = Mathf.FloorToInt(adsCost * 0.75f);

            textReputation.text = $"+{reputationGain}";
            textCost.text = $"${adsCost}";
        }
    }
}
