/*
 * Weather event that may play only when the base requirements pass and the calendar has no fight
 * event on the current date. Its action stores true as the event's saved data and returns the
 * first outcome text.
 */
using System.Linq;

namespace wcbm
{
    public class DailyEvent_ApocalypticWeather : DailyEvent
    {
        public DailyEvent_ApocalypticWeather(int reputation, string identifier, string name, string description, DailyEventChoice choiceA, DailyEventChoice? choiceB = null) : base(reputation, identifier, name, description, choiceA, choiceB, "")
        {
        }

        public override bool RequirementsMet(float reputation, bool forcePlay = false)
        {
            // Here the base check always receives false, so a forcePlay request does not bypass
            // it.
            var originalRequirementsCheck = base.RequirementsMet(reputation, false);

            if (originalRequirementsCheck)
            {
                // Any calendar entry dated today with type FightEvent blocks the event.
                var eventsPlayingToday = GameData.GetCalendar().Any(cal => cal.date == GameData.GetCurrentDate() && cal.calendarEvent == CalendarEventType.FightEvent);
                if (!eventsPlayingToday)
                {
                    return true;
                }
            }

            return false;
        }

        public static string Action(string[] possibleOutcomesTexts)
        {
            DailyEventManager.ApocalypticWeather.SetSavedData(true);
            return possibleOutcomesTexts.FirstOrDefault();
        }
    }
}
