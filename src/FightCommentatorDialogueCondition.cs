/*
 * Lists the fight moments a commentator line can be tied to.
 */
namespace wcbm
{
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
