/*
 * Four difficulty levels. Easy comes first, so it is the zero default.
 */
namespace wcbm
{
    public enum Difficulty
    {
        Easy,
        Medium,
        Hard,
        VeryHard
    }
}
