namespace wcbm
{
    /// <summary>
    /// Holds the start-scene value CurrentSceneLoadScene compares against to detect dialogue that
    /// loads no scene.
    /// </summary>
    public static class StartScene
    {
        /// <summary>
        /// No scene is loaded: the dialogue plays over the story scene.
        /// </summary>
        public const SceneName None = SceneName.None;
    }
}
