/*
 * The kinds of fight. None is the zero default, and the daily event books Exhibition fights.
 */
namespace wcbm
{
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
