namespace wcbm
{
    /// <summary>
    /// Story mode scenarios, in the order of their save slots and unlock keys. None when no story is being played.
    /// </summary>
    public enum StoryScenario
    {
        None,
        The_Pride_of_Harlem,
        An_Underdog_Story,
        Family_Feud,
        A_Fisticuffs_Homecoming,
        Come_See_the_Excitement,
        The_Rock_from_Brockton,
        Tiger_Lilly,
        Teddy_Roosevelt
    }
}
