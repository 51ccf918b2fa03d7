namespace wcbm
{
    /// <summary>
    /// The mode a game is played in; None when no game is loaded. The name is also the save folder's name.
    /// </summary>
    public enum GameMode
    {
        None,
        CareerMode,
        StoryMode
    }
}
