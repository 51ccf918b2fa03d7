/*
 * An empty MonoBehaviour that only hosts EasyCoroutine's coroutines.
 */
using UnityEngine;

namespace wcbm
{
    public class EasyCoroutineRunner : MonoBehaviour
    {
    }
}
