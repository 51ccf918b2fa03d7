/*
 * The four items a knowledge entry can describe.
 */
namespace wcbm
{
    public enum KnowledgeItem
    {
        BagGloves,
        SparringGloves,
        Headgear,
        Jab
    }
}
