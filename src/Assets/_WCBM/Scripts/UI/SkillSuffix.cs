/*
 * The thirteen skill suffixes. BoxerSkillSuffixSO assets give them descriptions.
 */
namespace wcbm
{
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
