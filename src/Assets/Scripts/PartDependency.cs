/*
 * Independent gives BoxerPart's default, zero-valued member a readable name.
 */
namespace wcbm
{
    public static class PartDependency
    {
        public const BoxerPart Independent = default(BoxerPart);
    }
}
