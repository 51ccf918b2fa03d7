namespace wcbm
{
    /// <summary>
    /// Tactic a boxer follows during a round. The order matches the tactic buttons and the Twitch poll options.
    /// </summary>
    public enum FightTactic
    {
        Neutral,
        StayOnTheOffensive,
        TakeRisks,
        BideYourTime
    }
}
