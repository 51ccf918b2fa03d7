/*
 * The game's scenes. None comes first, so it is the default zero value.
 */
namespace wcbm {
    public enum SceneName {
        None,
        Initialization,
        System,
        Title,
        Office,
        Recruitment,
        Schedule,
        Gym,
        Clinic,
        Lounge,
        Fight,
        Story
    }
}
