/*
 * Gives every boxer owned at activation one discounted skill training within 7 days. Action stores
 * a SkillTrainingDiscountData under the "SkillTrainingDiscount" key, holding the day count and the
 * set of owned boxer IDs. IsActive checks whether a boxer's ID is still in the set. Consume
 * removes the ID so the discount is used once, then saves the data back. Each daily reset lowers
 * the day count and clears the data once it reaches zero.
 */
using System.Collections.Generic;
using System.Linq;

namespace wcbm
{
    public class DailyEvent_SkillTrainingDiscount : DailyEvent
    {
        public DailyEvent_SkillTrainingDiscount(int reputation, string identifier, string name, string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null) : base(reputation, identifier, name, description, choiceA, choiceB, "")
        {
        }

        public override void OnDailyReset(int elapsedDays)
        {
            var data = GameData.GetEventData("SkillTrainingDiscount");

            // Pattern matching unboxes a local copy of the struct, so the decremented days must be
            // written back with SetEventData.
            if (data is SkillTrainingDiscountData discountData)
            {
                // Example: 7 days with 1 elapsed leaves 6 and is saved; once the count drops to 0
                // or below, the data is removed.
                if ((discountData.RemainingDays -= elapsedDays) > 0)
                {
                    GameData.SetEventData("SkillTrainingDiscount", discountData);
                }
                else
                {
                    GameData.ResetEventData("SkillTrainingDiscount");
                }
            }
        }

        public static string Action(string[] possibleOutcomesTexts)
        {
            // Boxers acquired later are not in the set and never get the discount.
            var data = new SkillTrainingDiscountData(7, GameData.GetOwnedBoxers().Select(boxer => boxer.GetId()).ToHashSet());
            GameData.SetEventData("SkillTrainingDiscount", data);

            return possibleOutcomesTexts.FirstOrDefault();
        }

        public virtual bool IsActive(Boxer boxer)
        {
            var data = GameData.GetEventData<SkillTrainingDiscountData>("SkillTrainingDiscount");
            // A null ID set counts as inactive.
            return data.RemainingBoxerIDs?.Contains(boxer.GetId()) ?? false;
        }

        public virtual bool Consume(Boxer boxer)
        {
            var data = GameData.GetEventData<SkillTrainingDiscountData>("SkillTrainingDiscount");
            // Returns false for a boxer that was never eligible or has already used the discount,
            // and saves only when something was removed.
            if (data.RemainingBoxerIDs?.Remove(boxer.GetId()) == true)
            {
                GameData.SetEventData("SkillTrainingDiscount", data);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Serializable so it can be stored through GameData's event data.
        /// </summary>
        [System.Serializable]
        public struct SkillTrainingDiscountData
        {
            public int RemainingDays;
            public HashSet<int> RemainingBoxerIDs;
            
            public SkillTrainingDiscountData(int remainingDays, HashSet<int> remainingBoxerIDs)
            {
                RemainingDays = remainingDays;
                RemainingBoxerIDs = remainingBoxerIDs;
            }
        }
    }
}
