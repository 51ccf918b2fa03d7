namespace wcbm
{
    public static class EndScene
    {
        /// <summary>
        /// No scene is loaded: the story goes on with the next dialogue.
        /// </summary>
        public const SceneName None = SceneName.None;
    }
}
