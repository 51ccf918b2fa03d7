namespace wcbm
{
    /// <summary>
    /// The custom events a story scenario can schedule (StoryCustomEvents.storyEvent); no event is named yet.
    /// </summary>
    public enum CustomEvents
    {
    }
}
