/*
 * Four kinds of boxer list, with BoxerInfo first and so the default value.
 */
namespace wcbm
{
    public enum BoxerListType
    {
        BoxerInfo,
        Skill,
        Treatment,
        Therapy
    }
}
