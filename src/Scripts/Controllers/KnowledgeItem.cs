namespace wcbm
{
    /// <summary>
    /// The entries of the knowledge dictionary; an entry is looked up by this name.
    /// </summary>
    public enum KnowledgeItem
    {
        BagGloves,
        SparringGloves,
        Headgear,
        Jab
    }
}
