// Stand-in for UnityEngine.InputSystem.UI.InputSystemUIInputModule (Input System): the controller's Submit goes to the selected
// object's submit handlers (a Button clicks), and Navigate moves the selection: explicit navigation as set, automatic
// navigation (nothing is laid out headless) to the previous or next interactable Selectable among the selected one's siblings.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : UIBehaviour
    {
        private static readonly List<InputSystemUIInputModule> enabledModules = new List<InputSystemUIInputModule>();

        private void OnEnable()
        {
            enabledModules.Add(this);
        }

        private void OnDisable()
        {
            enabledModules.Remove(this);
        }

        internal static void Receive(string actionName, Vector2 value)
        {
            foreach (InputSystemUIInputModule module in enabledModules.ToArray())
            {
                if (module && module.isActiveAndEnabled) module.Process(actionName, value);
            }
        }

        private void Process(string actionName, Vector2 value)
        {
            EventSystem eventSystem = GetComponent<EventSystem>() ?? EventSystem.current;
            GameObject selected = eventSystem.currentSelectedGameObject;
            if (selected == null || !selected.activeInHierarchy) return;
            if (actionName == "Submit")
            {
                foreach (ISubmitHandler handler in selected.GetComponents<ISubmitHandler>())
                {
                    handler.OnSubmit(new BaseEventData(eventSystem));
                }
            }
            else if (actionName == "Navigate" && value != Vector2.zero)
            {
                Selectable next = FindNext(selected.GetComponent<Selectable>(), value);
                if (next != null) eventSystem.SetSelectedGameObject(next.gameObject);
            }
        }

        private static Selectable FindNext(Selectable from, Vector2 direction)
        {
            if (from == null) return null;
            Navigation navigation = from.navigation;
            switch (navigation.mode)
            {
                case Navigation.Mode.None:
                    return null;
                case Navigation.Mode.Explicit:
                    return direction.y > 0 ? navigation.selectOnUp
                        : direction.y < 0 ? navigation.selectOnDown
                        : direction.x < 0 ? navigation.selectOnLeft
                        : navigation.selectOnRight;
            }
            if (from.transform.parent == null) return null;
            if (navigation.mode == Navigation.Mode.Horizontal && direction.x == 0) return null;
            if (navigation.mode == Navigation.Mode.Vertical && direction.y == 0) return null;
            List<Selectable> siblings = from.transform.parent.Cast<Transform>()
                .Select(t => t.GetComponent<Selectable>())
                .Where(s => s != null && s.isActiveAndEnabled && (s == from || s.IsInteractable()))
                .ToList();
            int index = siblings.IndexOf(from) + (direction.y > 0 || direction.x < 0 ? -1 : 1);
            return index >= 0 && index < siblings.Count ? siblings[index] : null;
        }
    }
}
