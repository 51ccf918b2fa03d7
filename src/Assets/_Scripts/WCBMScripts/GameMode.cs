/*
 * Career or story mode. None comes first, so it is the zero default.
 */
namespace wcbm
{
    public enum GameMode
    {
        None,
        CareerMode,
        StoryMode
    }
}
