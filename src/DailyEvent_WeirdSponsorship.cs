/*
 * Daily event that pays 15% of current cash, with a minimum of 500, and adds 7 stress to each
 * owned boxer.
 */
using System.Linq;
using MoreLinq;
using UnityEngine;

namespace wcbm {
    public class DailyEvent_WeirdSponsorship : DailyEvent{
        public DailyEvent_WeirdSponsorship(int reputation, string identifier, string name, 
            string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null) 
            : base(reputation, identifier, name, description, choiceA, choiceB, "") {}
        
        public static string Action(string[] possibleOutcomesTexts)
        {
            // Example: with 2,000 cash, 15% is 300, so 500 is paid; with 10,000 cash, 1,500 is
            // paid. Any fraction is floored.
            App.GameManager.CreditMoney(Mathf.FloorToInt(Mathf.Max(GameData.GetCash() * 0.15f, 500)));
            GameData.GetOwnedBoxers().ForEach(boxer => boxer.AddStress(7f));
            return possibleOutcomesTexts.FirstOrDefault();
        }
    }
}
