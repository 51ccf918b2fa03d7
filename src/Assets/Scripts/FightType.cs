namespace wcbm
{
    /// <summary>
    /// The kinds of fight a boxer can be booked for (the name, spaced out, is shown and localized).
    /// </summary>
    public enum FightType
    {
        None,
        LocalMatch,
        Exhibition,
        WeeklyTournament,
        ChallengerTournament,
        Qualifier,
        Championship,
        ChampionFight,
        NamedTournament
    }
}
