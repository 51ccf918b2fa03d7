namespace wcbm
{
    /// <summary>
    /// The pages of the knowledge dictionary.
    /// </summary>
    public enum KnowledgeCategory
    {
        Gloves,
        Gear,
        Techniques
    }
}
