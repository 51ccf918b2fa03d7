// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<T> (Addressables): a load that is done at once.
using System.Collections;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    // Yielding it in a coroutine goes on in the same frame.
    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        private readonly bool valid;

        internal AsyncOperationHandle(TObject result, AsyncOperationStatus status)
        {
            Result = result;
            Status = status;
            valid = true;
        }

        public TObject Result { get; }

        public AsyncOperationStatus Status { get; }

        public bool IsDone => valid;

        public bool IsValid()
        {
            return valid;
        }

        object IEnumerator.Current => null;

        bool IEnumerator.MoveNext()
        {
            return !IsDone;
        }

        void IEnumerator.Reset()
        {
        }
    }
}
