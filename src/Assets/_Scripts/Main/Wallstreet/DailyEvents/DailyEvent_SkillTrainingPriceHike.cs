/*
 * Price hike event that charges 5% of the staff monthly cost at the highest rank and stores true
 * as its saved data. It needs enough cash for that charge and a hired, working trainer. The daily
 * reset does nothing.
 */
using System.Linq;
using UnityEngine;

namespace wcbm
{
    public class DailyEvent_SkillTrainingPriceHike : DailyEvent
    {
        public DailyEvent_SkillTrainingPriceHike(int reputation, string identifier, string name, string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null, string requirements = "") : base(reputation, identifier, name, description, choiceA, choiceB, requirements)
        {
        }

        public override void OnDailyReset(int elapsedDays)
        {
        }

        public override bool RequirementsMet(float reputation, bool forcePlay = false)
        {
            var originalRequirementsCheck = base.RequirementsMet(reputation, forcePlay);
            // The cash test uses the unrounded 5%, and the debit floors it. Example: a monthly
            // cost of 1010 needs cash above 50.5 and debits 50.
            return originalRequirementsCheck && GameData.GetCash() > StaffsManager.StaffMonthlyCost(GameData.GetHighestRank()) * .05f &&
                   GameData.GetTrainer().IsHiredAndWorking;
        }

        public static string Action(string[] possibleOutcomesTexts)
        {
            App.GameManager.DebitMoney(Mathf.FloorToInt(StaffsManager.StaffMonthlyCost(GameData.GetHighestRank()) * .05f));
            DailyEventManager.SkillTrainingPriceHike.SetSavedData(true);
            return possibleOutcomesTexts.FirstOrDefault();
        }
    }
}
