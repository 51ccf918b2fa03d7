/*
 * Four fight tactic options, with Neutral first and so the default value.
 */
namespace wcbm
{
    public enum FightTactic
    {
        Neutral,
        StayOnTheOffensive,
        TakeRisks,
        BideYourTime
    }
}
