namespace wcbm
{
    /// <summary>
    /// Fight situations the commentators react to.
    /// </summary>
    public enum FightCommentatorDialogueCondition
    {
        DealAHit,
        DealACriticalHit,
        Reach3ComboHits,
        Reach5ComboHits,
        BoxerHitsAfterTaking2ComboHits,
        BoxerIsAt25PercentHealth,
        BoxerDodgesSuccessfully,
        OnBoxerKOed
    }
}
