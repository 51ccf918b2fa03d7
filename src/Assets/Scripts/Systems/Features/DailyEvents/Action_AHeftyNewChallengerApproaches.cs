using System.Linq;
using Random = UnityEngine.Random;

namespace wcbm;

public static partial class DailyEventManager
{
    /// <summary>
    /// [D] A Hefty New Challenger Approaches: the challenger gets a fight tomorrow against one of your boxers who has
    /// none booked that day, an advertised exhibition whose purse is paid if your boxer wins.
    /// </summary>
    private static string Action_AHeftyNewChallengerApproaches(string[] possibleOutcomesTexts)
    {
        var fightDate = GameData.GetCurrentDate() + 1;
        var freeBoxers = GameData.GetOwnedBoxers().Where(boxer => !boxer.IsScheduledForFight(fightDate)).ToList();
        if (freeBoxers.Count == 0)
        {
            return possibleOutcomesTexts.FirstOrDefault();
        }

        var challenged = freeBoxers[Random.Range(0, freeBoxers.Count)];
        GameData.AddCalendarEvent(new CalendarEvent(fightDate, CalendarEventType.FightEvent,
                                                    new Fight(FightType.Exhibition, challenged.GetId(), true, 0)));
        challenged.AddScheduleForFight(fightDate);

        var trainings = challenged.GetScheduledTrainings();
        if (trainings != null)
        {
            trainings[1].workout = WorkoutType.FightDay;
            challenged.SetTrainingsSchedule(trainings);
        }

        return possibleOutcomesTexts.FirstOrDefault();
    }
}
