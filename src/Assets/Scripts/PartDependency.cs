namespace wcbm
{
    /// <summary>
    /// Values of a customization part's partDependency. A part that follows no other part keeps the field's
    /// default, the body (which is never a part dependency), and picks its own variant.
    /// </summary>
    public static class PartDependency
    {
        public const BoxerPart Independent = default(BoxerPart);
    }
}
