// Stand-in for UnityEngine.UI.Selectable: a UI element that can be interactable and selected, with its navigation (no visual transition headless).
// A move hands the selection on: explicit navigation as set, automatic navigation (nothing is laid out headless) to the
// previous or next interactable Selectable among its siblings.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler, IMoveHandler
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

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = eventData.moveDir == MoveDirection.Left ? FindSelectableOnLeft()
                : eventData.moveDir == MoveDirection.Right ? FindSelectableOnRight()
                : eventData.moveDir == MoveDirection.Up ? FindSelectableOnUp()
                : FindSelectableOnDown();
            if (next != null)
            {
                EventSystem.current.SetSelectedGameObject(next.gameObject);
            }
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnLeft
                : (m_Navigation.mode & Navigation.Mode.Horizontal) != 0 ? FindSibling(-1) : null;
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnRight
                : (m_Navigation.mode & Navigation.Mode.Horizontal) != 0 ? FindSibling(1) : null;
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnUp
                : (m_Navigation.mode & Navigation.Mode.Vertical) != 0 ? FindSibling(-1) : null;
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnDown
                : (m_Navigation.mode & Navigation.Mode.Vertical) != 0 ? FindSibling(1) : null;
        }

        private Selectable FindSibling(int step)
        {
            if (transform.parent == null)
            {
                return null;
            }
            List<Selectable> siblings = transform.parent.Cast<Transform>()
                .Select(t => t.GetComponent<Selectable>())
                .Where(s => s != null && s.isActiveAndEnabled && (s == this || s.IsInteractable()))
                .ToList();
            int index = siblings.IndexOf(this) + step;
            return index >= 0 && index < siblings.Count ? siblings[index] : null;
        }

        /// <summary>
        /// No hover state is kept in this stub, whereas Unity's Selectable records the pointer as
        /// inside and re-evaluates its selection state.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }
    }
}
