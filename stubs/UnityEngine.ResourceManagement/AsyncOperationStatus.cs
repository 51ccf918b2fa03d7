// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus (Addressables): how a load ended.
namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }
}
