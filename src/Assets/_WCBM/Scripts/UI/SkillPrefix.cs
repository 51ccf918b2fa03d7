/*
 * The sixteen skill prefixes. BoxerSkillPrefixSO assets give them descriptions and stat
 * requirements.
 */
namespace wcbm
{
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
