/*
 * Each frame, eases its ScrollRect toward the row that holds the current UI selection, so moving
 * through the list with keys or a pad keeps the selected row in view. The scroll target is the
 * row's position among the active rows, not its pixel position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace wcbm
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollToSelected : MonoBehaviour
    {
        [SerializeField] private float scrollSpeed = 10f;

        private ScrollRect scrollRect;

        private void Awake()
        {
            scrollRect = GetComponent<ScrollRect>();
        }

        private void Update()
        {
            if (EventSystem.current == null || scrollRect.content == null) return;

            GameObject selected = EventSystem.current.currentSelectedGameObject;
            if (selected == null) return;

            // Find the row of the list that holds the selection.
            Transform row = selected.transform;
            // Climbs from the selected object up to a direct child of the content. A selection
            // outside this list reaches null and is ignored.
            while (row != null && row.parent != scrollRect.content)
            {
                row = row.parent;
            }
            if (row == null) return;

            int count = 0;
            int index = 0;
            // Counts only active rows, so hidden rows take no slot in the position.
            foreach (Transform child in scrollRect.content)
            {
                if (!child.gameObject.activeSelf) continue;
                if (child == row) index = count;
                count++;
            }
            // With one row there is nothing to scroll, and this also keeps the division below from
            // dividing by zero.
            if (count <= 1) return;

            // First row at the top (1), last row at the bottom (0).
            float target = 1f - (float)index / (count - 1);
            // Example: 5 rows with the selection on row 1 give a target of 0.75. The lerp factor
            // is clamped to 1, so a long frame snaps to the target, and unscaled time keeps the
            // scrolling moving while the game is paused.
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(scrollRect.verticalNormalizedPosition, target, Mathf.Clamp01(scrollSpeed * Time.unscaledDeltaTime));
        }
    }
}
