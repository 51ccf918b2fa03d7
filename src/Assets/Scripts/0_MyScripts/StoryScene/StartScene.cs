namespace wcbm
{
    /// <summary>
    /// Values for a story dialogue's StartScene, the scene loaded when the dialogue starts.
    /// </summary>
    public static class StartScene
    {
        /// <summary>
        /// No scene is loaded: the dialogue plays over the story scene.
        /// </summary>
        public const SceneName None = SceneName.None;
    }
}
