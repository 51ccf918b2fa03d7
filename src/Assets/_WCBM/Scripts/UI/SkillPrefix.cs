namespace wcbm
{
    /// <summary>
    /// The first word of a skill's name: what the skill does (its name is also its localization key).
    /// </summary>
    public enum SkillPrefix
    {
        Strong,
        Resilient,
        Quick,
        Precise,
        Evasive,
        Steadfast,
        Hindering,
        Fatal,
        Tough,
        Rending,
        Cold,
        Flashy,
        Charming,
        Faint,
        Bare,
        Erratic
    }
}
