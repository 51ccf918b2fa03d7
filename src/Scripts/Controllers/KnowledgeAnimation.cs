namespace wcbm
{
    /// <summary>
    /// The boxer animation an entry of the knowledge dictionary shows; the name is the Animator trigger. None shows no animation.
    /// </summary>
    public enum KnowledgeAnimation
    {
        None
    }
}
