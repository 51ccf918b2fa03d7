/*
 * The input schemes: keyboard, generic gamepad and three console controller families.
 */
namespace wcbm
{
    public enum WCBMControlScheme
    {
        Keyboard,
        Gamepad,
        XBOX,
        Playstation,
        Switch
    }
}
