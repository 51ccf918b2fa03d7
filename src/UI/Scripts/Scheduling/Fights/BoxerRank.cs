namespace wcbm
{
    /// <summary>
    /// The ranks that decide which fights a boxer may be booked for, as boxer tiers:
    /// any ranked boxer is at least Amateur; from Silver on a boxer is a Contender (Qualifier and Championship),
    /// and up to Silver a boxer may still enter the Challenger Tournament.
    /// </summary>
    public static class BoxerRank
    {
        public const BoxerTier Amateur = BoxerTier.Amateur;
        public const BoxerTier Contender = BoxerTier.Silver;
    }
}
