/*
 * Declares an empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;

namespace wcbm
{
    public class ClearPlayerPrefs : MonoBehaviour
    {
    }
}
