namespace wcbm
{
    public enum StoryScenario
    {
        None,
        An_Underdog_Story,
        The_Pride_of_Harlem,
        A_Fisticuffs_Homecoming,
        Come_See_the_Excitement,
        The_Rock_from_Brockton,
        Tiger_Lilly,
        Teddy_Roosevelt,
        Family_Feud
    }
}
