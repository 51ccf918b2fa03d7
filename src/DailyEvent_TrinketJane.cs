/*
 * Daily event that sells a random trinket for 50 cash: it generates the trinket, adds it to the
 * inventory, debits the money and puts the trinket's display name into the first outcome text.
 */
using UnityEngine;

namespace wcbm {
    public class DailyEvent_TrinketJane : DailyEvent {
        public DailyEvent_TrinketJane(int reputation, string identifier, string name, string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null) : base(reputation, identifier, name, description, choiceA, choiceB, "") {}

        public override bool RequirementsMet(float reputation, bool forcePlay = false)
        {
            return base.RequirementsMet(reputation, forcePlay) && GameData.GetCash() > 50;
        }

        public static string Action(string[] possibleOutcomesTexts)
        {
            Trinket trinket = null;
            // The int form of Random.Range excludes the upper bound, so 5 of the 100 values (0–4)
            // give a Masterwork and the rest give a Common.
            if (Random.Range(0, 100) < 5)
            {
                trinket = Trinket.GenerateFromRarity(TrinketRarity.Masterwork, true);
            }
            else
            {
                trinket = Trinket.GenerateFromRarity(TrinketRarity.Common, true);
            }
            
            GameData.AddTrinket(trinket);
            App.GameManager.DebitMoney(50);

            // Uses the name from the trinket text lookup when one is found and falls back to the
            // trinket's own Name otherwise; index 0 is read directly, so the outcome array must
            // not be empty.
            if (TrinketTextSO.TryGetText(trinket, out string name, out _, out _, out _))
            {
                return possibleOutcomesTexts[0].Replace("[trinket]", name);
            }

            return possibleOutcomesTexts[0].Replace("[trinket]", trinket.Name);
        }
    }
}
