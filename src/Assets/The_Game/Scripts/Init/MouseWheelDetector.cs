/*
 * Drives a child Slider from the mouse wheel and toggles a child ScrollToSelected. Wheel scrolling
 * or pointer movement turns auto-scrolling off, and an arrow key turns it back on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace wcbm
{
    public class MouseWheelDetector : MonoBehaviour, IScrollHandler, IPointerMoveHandler
    {
        [SerializeField] private float sensitivity = 0.1f;

        private ScrollToSelected scrollScript;
        private Slider slider;

        public void OnScroll(PointerEventData eventData)
        {
            // The current selection is stored only when none is held, so an earlier stored
            // selection is not overwritten before the selection is cleared.
            if(App.InputManager.LastSelection == null)
                App.InputManager.StoreCurrentSelection();
            
            App.InputManager.ClearSelection();
            scrollScript.enabled = false;
            
            // Only the direction is used. A vertical step gives y of plus or minus 1, so with
            // sensitivity 0.1 and value 0.5 one step up yields 0.4. The result is clamped to 0 to
            // 1.
            var delta = eventData.scrollDelta.normalized.y;
            slider.value = Mathf.Clamp(slider.value - delta * sensitivity, 0, 1);
        }
        
        void Awake()
        {
            scrollScript = GetComponentInChildren<ScrollToSelected>();
            slider = GetComponentInChildren<Slider>();
        }

        private void OnEnable()
        {
            if(App.InputManager != null)
                App.InputManager.OnInput += OnUsingKeyboardOrGamepad;
        }
        
        private void OnDisable()
        {
            if(App.InputManager != null)
                App.InputManager.OnInput -= OnUsingKeyboardOrGamepad;
        }

        private void OnUsingKeyboardOrGamepad(Key key)
        {
            // Only the four arrow keys re-enable scrolling to the selection.
            switch (key)
            {
                case Key.UpArrow:
                case Key.DownArrow:
                case Key.LeftArrow:
                case Key.RightArrow:
                    scrollScript.enabled = true;
                    break;
            }
        }

        public void OnPointerMove(PointerEventData eventData)
        {
            scrollScript.enabled = false;
        }
    }
}
