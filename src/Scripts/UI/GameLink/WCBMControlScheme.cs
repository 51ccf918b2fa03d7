namespace wcbm
{
    /// <summary>
    /// The control schemes of the game's input actions; the names match PlayerInput.currentControlScheme.
    /// </summary>
    public enum WCBMControlScheme
    {
        Keyboard,
        Gamepad,
        XBOX,
        Playstation,
        Switch
    }
}
