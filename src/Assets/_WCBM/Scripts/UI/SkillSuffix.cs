namespace wcbm
{
    /// <summary>
    /// The second word of a skill's name: when the skill triggers (its name is also its localization key).
    /// </summary>
    public enum SkillSuffix
    {
        Start,
        Luck,
        Brace,
        Tempo,
        Bully,
        Opening,
        Rival,
        Strike,
        Interrupt,
        Poise,
        Rage,
        Counter,
        Whiff
    }
}
