namespace wcbm
{
    /// <summary>
    /// Referee animations played when the match result is announced.
    /// </summary>
    public enum RefereeAnim
    {
        PlayerWin,
        OpponentWin,
        Draw
    }
}
