using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// Marks the customization list whose scrolling follows the selection; the layout keeps a reference to it and scrolls the list itself.
    /// </summary>
    public class UIScrollToSelectionMod : MonoBehaviour
    {
    }
}
