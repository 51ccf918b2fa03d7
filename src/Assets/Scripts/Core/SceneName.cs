namespace wcbm {
    /// <summary>
    /// The Unity scenes the game loads by name (the value's name is the scene's name).
    /// None stands for "no scene" where a scene can be left unset.
    /// </summary>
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
