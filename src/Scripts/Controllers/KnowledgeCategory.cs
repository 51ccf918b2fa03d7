/*
 * The three categories a knowledge entry can belong to.
 */
namespace wcbm
{
    public enum KnowledgeCategory
    {
        Gloves,
        Gear,
        Techniques
    }
}
