/*
 * Two rank constants mapped onto BoxerTier; Contender equals Silver.
 */
namespace wcbm
{
    public static class BoxerRank
    {
        public const BoxerTier Amateur = BoxerTier.Amateur;
        public const BoxerTier Contender = BoxerTier.Silver;
    }
}
