/*
 * An enum with no named members; its values come only from casts or default.
 */
namespace wcbm
{
    public enum CustomEvents
    {
    }
}
