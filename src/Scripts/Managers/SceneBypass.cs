namespace wcbm
{
    /// <summary>
    /// The scene the game goes to once the start-up loading is done (App.BypassToScene); its name is the scene's name.
    /// </summary>
    public enum SceneBypass
    {
        Title
    }
}
