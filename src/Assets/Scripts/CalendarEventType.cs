/*
 * The kinds of calendar entry: a fight, stat training or skill training.
 */
namespace wcbm
{
    public enum CalendarEventType
    {
        FightEvent,
        StatTrainingEvent,
        SkillTrainingEvent
    }
}
