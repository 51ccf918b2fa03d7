namespace wcbm
{
    /// <summary>
    /// A navigation direction sent to the current layout.
    /// </summary>
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }
}
