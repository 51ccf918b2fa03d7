/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class BoxerOverworld : MonoBehaviour
    {
    }
}
