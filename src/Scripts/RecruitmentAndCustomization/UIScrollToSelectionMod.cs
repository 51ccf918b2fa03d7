/*
 * An empty MonoBehaviour: it declares no fields, methods or messages.
 */
using UnityEngine;

namespace wcbm
{
    public class UIScrollToSelectionMod : MonoBehaviour
    {
    }
}
