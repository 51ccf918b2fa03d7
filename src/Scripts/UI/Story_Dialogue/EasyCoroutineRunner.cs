using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// The object that runs the EasyCoroutines; it stays across scene loads.
    /// </summary>
    public class EasyCoroutineRunner : MonoBehaviour
    {
    }
}
