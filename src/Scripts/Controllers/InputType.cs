/*
 * Eight input actions, from Confirm and Cancel to the two shoulder buttons.
 */
namespace wcbm
{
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
