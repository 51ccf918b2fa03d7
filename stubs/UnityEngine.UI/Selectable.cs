// Stand-in for UnityEngine.UI.Selectable: a UI element that can be interactable and selected, with its navigation (no visual transition headless).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Selected,
            Disabled
        }

        private Navigation m_Navigation = Navigation.defaultNavigation;
        private bool m_Interactable = true;

        public Navigation navigation
        {
            get => m_Navigation;
            set => m_Navigation = value;
        }

        // Turning it off while it is the selected object clears the selection, as Unity does.
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                if (!m_Interactable && isActiveAndEnabled && EventSystem.currentIfAny != null && EventSystem.currentIfAny.currentSelectedGameObject == gameObject)
                {
                    EventSystem.currentIfAny.SetSelectedGameObject(null);
                }
            }
        }

        // Interactable, and no CanvasGroup above it turns interaction off.
        public virtual bool IsInteractable()
        {
            return m_Interactable && GroupsAllowInteraction();
        }

        private bool GroupsAllowInteraction()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }

        // Nothing is drawn headless: no transition shows.
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }
    }
}
