/*
 * The three results a referee animation can show: player win, opponent win or draw.
 */
namespace wcbm
{
    public enum RefereeAnim
    {
        PlayerWin,
        OpponentWin,
        Draw
    }
}
