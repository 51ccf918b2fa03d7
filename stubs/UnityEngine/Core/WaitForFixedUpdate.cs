// Stand-in for UnityEngine.WaitForFixedUpdate: resumes a coroutine on the next frame (one fixed step per frame here).
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
