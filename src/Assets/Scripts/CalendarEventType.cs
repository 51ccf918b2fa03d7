namespace wcbm
{
    /// <summary>
    /// What a calendar day holds: a booked fight, or a day of a stat or skill training week.
    /// </summary>
    public enum CalendarEventType
    {
        FightEvent,
        StatTrainingEvent,
        SkillTrainingEvent
    }
}
