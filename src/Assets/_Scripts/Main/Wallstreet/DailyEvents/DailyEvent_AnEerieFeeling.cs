/*
 * Marks that the eerie-feeling event was taken by storing true as its saved data, and reports the
 * first outcome text. The daily reset does nothing, so the flag stays set until other code clears
 * it.
 */
using System.Linq;

namespace wcbm
{
    public class DailyEvent_AnEerieFeeling : DailyEvent
    {
        public DailyEvent_AnEerieFeeling(int reputation, string identifier, string name, string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null) : base(reputation, identifier, name, description, choiceA, choiceB, "")
        {
        }

        public override void OnDailyReset(int elapsedDays)
        {
        }

        public static string Action(string[] possibleOutcomesTexts)
        {
            DailyEventManager.AnEerieFeeling.SetSavedData(true);
            return possibleOutcomesTexts.FirstOrDefault();
        }
    }
}
