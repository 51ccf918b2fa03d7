// Stand-in for UnityEngine.Coroutine: a running routine stepped each frame by the engine stand-in; nested IEnumerators run inside it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;
        private float resumeAt;
        private int resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Root = routine;
            MethodName = Engine.RoutineMethodName(routine);
            stack.Push(routine);
        }

        internal MonoBehaviour Owner { get; }
        internal IEnumerator Root { get; }
        internal string MethodName { get; }
        internal bool Done { get; private set; }
        internal bool WaitsForEndOfFrame => waitingOn is WaitForEndOfFrame;

        internal void Stop() => Done = true;

        private bool Ready(bool endOfFrame)
        {
            switch (waitingOn)
            {
                case null:
                    return Time.frameCount >= resumeFrame;
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case WaitForSeconds _:
                    return Time.time >= resumeAt && Time.frameCount >= resumeFrame;
                case Coroutine other:
                    return other.Done;
                case AsyncOperation op:
                    return op.isDone;
                case IEnumerator _:
                    return true;
                default:
                    // Any other yielded object resumes on the next frame, whereas Unity gives some
                    // other YieldInstructions, such as WaitForFixedUpdate, their own timing.
                    return Time.frameCount >= resumeFrame;
            }
        }

        /// <summary>Runs the routine until it yields something not yet ready, or ends.</summary>
        internal void Advance(bool endOfFrame)
        {
            while (!Done)
            {
                if (waitingOn is CustomYieldInstruction custom)
                {
                    if (custom.keepWaiting) return;
                    waitingOn = null;
                    resumeFrame = 0;
                }
                else if (!Ready(endOfFrame))
                {
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Done = true;
                    Debug.LogException(e);
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) Done = true;
                    waitingOn = new object();
                    resumeFrame = 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    waitingOn = new object();
                    resumeFrame = 0;
                    continue;
                }
                waitingOn = current;
                resumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
                if (current is WaitForEndOfFrame) resumeFrame = 0;
                if (current is Coroutine c && c.Done) continue;
                return;
            }
        }
    }
}
