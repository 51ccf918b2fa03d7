// Stand-in for UnityEngine.InputSystem.UI.InputSystemUIInputModule (Input System): the controller's Submit goes to the selected
// object's submit handlers (a Button clicks), and Navigate to its move handlers (a Selectable hands the selection on, a Slider steps).
using System.Collections.Generic;
using UnityEngine.EventSystems;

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
                // Every ISubmitHandler on the object gets the submit here, enabled or not, whereas
                // Unity sends it through ExecuteEvents only to active, enabled handlers.
                foreach (ISubmitHandler handler in selected.GetComponents<ISubmitHandler>())
                {
                    handler.OnSubmit(new BaseEventData(eventSystem));
                }
            }
            else if (actionName == "Navigate" && value != Vector2.zero)
            {
                var move = new AxisEventData(eventSystem)
                {
                    moveDir = Mathf.Abs(value.x) > Mathf.Abs(value.y)
                        ? (value.x > 0 ? MoveDirection.Right : MoveDirection.Left)
                        : (value.y > 0 ? MoveDirection.Up : MoveDirection.Down)
                };
                ExecuteEvents.Execute(selected, move, ExecuteEvents.moveHandler);
            }
        }
    }
}
