namespace wcbm
{
    /// <summary>
    /// How hard a named tournament is: it sets the least tier of its opponents and which bracket it runs as.
    /// </summary>
    public enum Difficulty
    {
        Easy,
        Medium,
        Hard,
        VeryHard
    }
}
