namespace wcbm
{
    /// <summary>
    /// Where a customization part shows: on both views, only on the portrait, or only on the overworld (full body) boxer.
    /// </summary>
    public enum BoxerView
    {
        /// <summary>
        /// Both is the enum's zero value, so a part left unset shows on both views.
        /// </summary>
        Both,
        Portrait,
        Overworld
    }
}
