namespace wcbm
{
    /// <summary>
    /// The groups of music tracks the AudioManager picks from.
    /// </summary>
    public enum MusicType
    {
        Title,
        Office,
        Story,
        Fight
    }
}
