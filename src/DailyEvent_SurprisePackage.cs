/*
 * Daily event that, when accepted, charges 50 cash and records a surprise package due 28 days
 * after the current date, and when refused adds 20 stress to each owned boxer.
 */
using System.Linq;
using MoreLinq;

namespace wcbm {
    public class DailyEvent_SurprisePackage : DailyEvent{
        public DailyEvent_SurprisePackage(int reputation, string identifier, string name, string description,
            DailyEventChoice choiceA, DailyEventChoice? choiceB = null) 
            : base(reputation, identifier, name, description, choiceA, choiceB, "") {}

        public override void OnDailyReset(int elapsedDays)
        {}

        public override bool RequirementsMet(float reputation, bool forcePlay = false)
        {
            // The check is strictly greater than 50, so a player with exactly 50 cash is not
            // offered the event even though accepting costs 50.
            return base.RequirementsMet(reputation, forcePlay) && GameData.GetCash() > 50;
        }

        public static string Action_Accept(string[] possibleOutcomesTexts)
        {
            App.GameManager.DebitMoney(50);
            GameData.SetSurprisePackage(GameData.GetCurrentDate() + 28, true);
            // FirstOrDefault returns null when no outcome texts were supplied.
            return possibleOutcomesTexts.FirstOrDefault();
        }
        
        public static string Action_Deny(string[] possibleOutcomesTexts)
        {
            GameData.GetOwnedBoxers().ForEach(boxer => boxer.AddStress(20f));
            return possibleOutcomesTexts.FirstOrDefault();
        }
    }
}
