/*
 * The four directions, in the order Up, Down, Left, Right.
 */
namespace wcbm
{
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }
}
