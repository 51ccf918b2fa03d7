namespace wcbm
{
    /// <summary>
    /// The story characters that can be recruited as boxers once their scenario unlocks them.
    /// </summary>
    public enum StoryUnlockable
    {
        SugarRay,
        Axel,
        Jacqui,
        Sid,
        DickSpencer,
        RockyMarciano,
        TeddyRoosevelt,
        SueTiger
    }
}
