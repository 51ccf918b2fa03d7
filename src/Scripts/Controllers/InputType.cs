namespace wcbm
{
    /// <summary>
    /// The controller buttons that prompts show and that can be bound to an action.
    /// </summary>
    public enum InputType
    {
        Confirm,
        Cancel,
        Start,
        Delete,
        North,
        East,
        LeftShoulder,
        RightShoulder
    }
}
