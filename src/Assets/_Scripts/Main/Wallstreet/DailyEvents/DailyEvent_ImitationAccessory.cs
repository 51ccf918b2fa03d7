/*
 * Removes one owned trinket at random, unequipping it first if it is in use. The event needs at
 * least one owned trinket.
 */
using System.Linq;
using MoreLinq;
using NoxLibrary;

namespace wcbm
{
    public class DailyEvent_ImitationAccessory : DailyEvent
    {
        public DailyEvent_ImitationAccessory(int reputation, string identifier, string name, string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null) : base(reputation, identifier, name, description, choiceA, choiceB, "")
        {
        }

        public override bool RequirementsMet(float reputation, bool forcePlay = false)
        {
            return base.RequirementsMet(reputation, forcePlay) && GameData.GetOwnedTrinkets().Count() > 0;
        }

        public static string Action(string[] possibleOutcomesTexts)
        {
            // RandomSubset(1) picks a single trinket, and FirstOrDefault takes it out of the
            // one-item sequence.
            var trinketToRemove = GameData.GetOwnedTrinkets().RandomSubset(1).FirstOrDefault();

            // The trinket counts as equipped if either it has a boxer ID other than -1 or its
            // equipped date is set.
            if (trinketToRemove.EquippedBoxerId != -1 || trinketToRemove.EquippedDate != null)
                trinketToRemove.UnequipTrinket();

            GameData.RemoveTrinket(trinketToRemove);
            return possibleOutcomesTexts.FirstOrDefault();
        }
    }
}
