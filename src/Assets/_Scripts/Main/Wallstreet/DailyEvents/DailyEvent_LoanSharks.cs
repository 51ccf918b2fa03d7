/*
 * Loan shark event. Accepting stores true as its saved data. Rejecting takes 100 energy from a
 * randomly chosen owned boxer. Both return the first outcome text. The daily reset does nothing.
 */
using System.Linq;
using NoxLibrary;

namespace wcbm
{
    public class DailyEvent_LoanSharks : DailyEvent
    {
        public DailyEvent_LoanSharks(int reputation, string identifier, string name, string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null) : base(reputation, identifier, name, description, choiceA, choiceB, "")
        {
        }

        public override void OnDailyReset(int elapsedDays)
        {
        }

        public static string Action(string[] possibleOutcomesTexts)
        {
            DailyEventManager.LoanSharks.SetSavedData(true);
            return possibleOutcomesTexts.FirstOrDefault();
        }

        public static string Reject(string[] possibleOutcomesTexts)
        {
            GameData.GetOwnedBoxers().GetRandom().AddEnergy(-100);
            return possibleOutcomesTexts.FirstOrDefault();
        }
    }
}
