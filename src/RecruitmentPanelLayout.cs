/*
 * Closes a recruitment sub-panel when Cancel or D-pad down is pressed, or when its animation is
 * almost finished and focus has moved off the panel's three buttons. Closing hides the panel, and
 * if one of its two inner buttons had focus, hands focus back to the recruitment button.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace wcbm
{
    public class RecruitmentPanelLayout : MonoBehaviour
    {
        [SerializeField] private CustomButton recruitmentButton;
        
        [Header("SELECTOR RELATED")]
        [SerializeField] private GameObject parentButtonObj;
        [SerializeField] private GameObject firstButtonObj;
        [SerializeField] private GameObject secondButtonObj;

        Animator anim;
        void Start() {
            anim = GetComponent<Animator>();
        }

        private void OnEnable() {
            if (App.InputManager != null) {  
                App.InputManager.OnInput += InputHandler;
            }
        }

        private void Update() {
            // A normalizedTime of 0.95 means the current state on layer 0 is 95% played; until
            // that point, focus outside the panel does not close it.
            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.95f) {
                if (App.InputManager.GetCurrentSelection() != parentButtonObj && App.InputManager.GetCurrentSelection() != firstButtonObj && App.InputManager.GetCurrentSelection() != secondButtonObj) {
                    ClosePanel();
                }
            }
        }

        void InputHandler(Key obj) {
            switch (obj) {
                case Key.Cancel:
                case Key.DpadDown:
                    ClosePanel();
                    break;
            }
        }

        private void OnDisable() {
            if (App.InputManager != null) {  
                App.InputManager.OnInput -= InputHandler;
            }
        }

        private void ClosePanel() {
            // Deactivating runs OnDisable, which unsubscribes the input handler; the selection
            // check that follows still reads the focus as it was.
            gameObject.SetActive(false);
            if (IsButtonInPanelSelected()) {
                App.InputManager.StoreSelection(recruitmentButton.gameObject);
            }
        }

        private bool IsButtonInPanelSelected() {
            return App.InputManager.GetCurrentSelection() == firstButtonObj || App.InputManager.GetCurrentSelection() == secondButtonObj;
        }

    }
}
