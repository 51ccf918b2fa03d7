/*
 * Names the story scenarios as enum values; None comes first, so it is zero and the default.
 */
namespace wcbm
{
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
