/*
 * Charity event that needs more than 500 cash and costs 100 when played. It stores how many times
 * it has been played as a string. Every owned boxer gains 5 reputation times that count, so the
 * reward grows with each repeat.
 */
using System.Linq;
using MoreLinq;
using NoxLibrary;
using UnityEngine;

namespace wcbm
{
    public class DailyEvent_DabblingInPhilanthropy : DailyEvent
    {
        public DailyEvent_DabblingInPhilanthropy(int reputation, string identifier, string name, string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null) : base(reputation, identifier, name, description, choiceA, choiceB, "")
        {
        }

        public override bool RequirementsMet(float reputation, bool forcePlay = false)
        {
            var originalRequirementsCheck = base.RequirementsMet(reputation, forcePlay);
            // Strictly greater than 500, so exactly 500 cash is not enough.
            return originalRequirementsCheck && GameData.GetCash() > 500;
        }

        public override void OnDailyReset(int elapsedDays)
        {
        }

        public static string Action(string[] possibleOutcomesTexts)
        {
            App.GameManager.DebitMoney(100);
            var eventFoundCount = 0;

            var savedData = DailyEventManager.DabblingInPhilanthropy.GetEventData();
            // With no saved data this is the first play, so the count becomes 1.
            if (savedData is null)
            {
                eventFoundCount++;
            }
            else
            {
                // Example: saved "2" becomes 3, so each boxer gains 15 reputation.
                eventFoundCount = int.Parse((string)savedData) + 1;
            }

            GameData.GetOwnedBoxers().ForEach(boxer =>
            {
                boxer.AddReputation(5 * eventFoundCount);
            });

            DailyEventManager.DabblingInPhilanthropy.SetSavedData(eventFoundCount.ToString());
            return possibleOutcomesTexts.FirstOrDefault();
        }
    }
}
