namespace wcbm
{
    /// <summary>
    /// What a boxer list item is listed for, which decides how the item looks.
    /// </summary>
    public enum BoxerListType
    {
        BoxerInfo,
        Skill,
        Treatment,
        Therapy
    }
}
