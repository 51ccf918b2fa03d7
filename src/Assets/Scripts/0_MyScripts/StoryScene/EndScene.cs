namespace wcbm
{
    /// <summary>
    /// Values for a story dialogue's EndScene, the scene loaded once the dialogue ends.
    /// </summary>
    public static class EndScene
    {
        /// <summary>
        /// No scene is loaded: the story goes on with the next dialogue.
        /// </summary>
        public const SceneName None = SceneName.None;
    }
}
