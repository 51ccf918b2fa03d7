/*
 * Event that needs more than one owned boxer. Accepting lowers a randomly chosen owned boxer's
 * stress by 10 and energy by 5. Denying turns a randomly chosen owned boxer into a rival. Both
 * return the first outcome text.
 */
using System.Linq;
using NoxLibrary;

namespace wcbm
{
    public class DailyEvent_CallOfTheSpotlight : DailyEvent
    {
        public DailyEvent_CallOfTheSpotlight(int reputation, string identifier, string name, string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null) : base(reputation, identifier, name, description, choiceA, choiceB, "")
        {
        }

        public override bool RequirementsMet(float reputation, bool forcePlay = false)
        {
            var originalRequirementsCheck = base.RequirementsMet(reputation, forcePlay);

            // Count > 1 means at least two boxers, so denying never turns the only boxer into a
            // rival.
            return originalRequirementsCheck && GameData.GetOwnedBoxers().Count > 1;
        }

        public static string Action_Accept(string[] possibleOutcomesTexts)
        {
            var boxerWithFame = GameData.GetOwnedBoxers().GetRandom();
            boxerWithFame.AddStress(-10);
            boxerWithFame.AddEnergy(-5);
            return possibleOutcomesTexts.FirstOrDefault();
        }

        public static string Action_Deny(string[] possibleOutcomesTexts)
        {
            // The boxer is picked afresh and is not tied to the one picked by Action_Accept.
            var boxerWithFame = GameData.GetOwnedBoxers().GetRandom();
            GameData.TurnOwnedBoxerToRival(boxerWithFame);
            return possibleOutcomesTexts.FirstOrDefault();
        }
    }
}
