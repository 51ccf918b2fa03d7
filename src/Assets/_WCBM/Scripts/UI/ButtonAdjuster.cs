/*
 * Recomputes a prompt container's layout each time its OnChange action is invoked while the object
 * is enabled. OnEnable attaches the handler and OnDisable detaches it, and the GameObject's name
 * selects which adjustment runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace wcbm
{
    public class ButtonAdjuster : MonoBehaviour
    {
        public Action OnChange;

        [SerializeField] private float spacing;
        [SerializeField] private RectTransform[] objects;

        private void OnEnable()
        {
            OnChange += ChangeHandler;
        }

        private void OnDisable()
        {
            OnChange -= ChangeHandler;
        }

        private void ChangeHandler()
        {
            float tempWidth = 0.0f;
            if (App.InputManager.GetControlScheme != WCBMControlScheme.Keyboard && gameObject.name == "Container-North")
            {
                // GetComponentInChildren checks this object first, so it returns the container's
                // own RectTransform, and each call moves it another 20 units left.
                GetComponentInChildren<RectTransform>().anchoredPosition = new Vector2(
                    GetComponentInChildren<RectTransform>().anchoredPosition.x - 20,
                    GetComponentInChildren<RectTransform>().anchoredPosition.y);
            }

            else if (gameObject.name == "Container-Book")
            {
                // Width is the sum of the active children plus one spacing: active widths 100 and
                // 80 with spacing 10 give 190, and inactive children add nothing.
                foreach (var go in objects)
                    if (go.gameObject.activeInHierarchy)
                        tempWidth += go.rect.width;

                tempWidth += spacing;
                GetComponent<RectTransform>().SetWidth(tempWidth);
                // The parent's layout is rebuilt at once so that siblings reposition in the same
                // frame.
                if (transform.parent.TryGetComponent(out RectTransform parentRect))
                    LayoutRebuilder.ForceRebuildLayoutImmediate(parentRect);
            }
        }
    }
}
