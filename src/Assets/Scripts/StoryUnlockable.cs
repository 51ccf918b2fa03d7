/*
 * Eight story-mode unlockables, one enum value for each.
 */
namespace wcbm
{
    public enum StoryUnlockable
    {
        SugarRay,
        Axel,
        Jacqui,
        Sid,
        DickSpencer,
        RockyMarciano,
        TeddyRoosevelt,
        SueTiger
    }
}
