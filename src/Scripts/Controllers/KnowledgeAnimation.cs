/*
 * Animation choices for knowledge entries. None is the only member.
 */
namespace wcbm
{
    public enum KnowledgeAnimation
    {
        None
    }
}
