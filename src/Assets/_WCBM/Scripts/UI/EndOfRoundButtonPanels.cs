/*
 * Passes scroll events over the button panels to the EndOfRoundUI that Awake finds on the parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace wcbm
{
    public class EndOfRoundButtonPanels : MonoBehaviour, IScrollHandler
    {
        EndOfRoundUI controller;

        public void OnScroll(PointerEventData eventData)
        {
            controller.OnScroll(eventData);
        }

        private void Awake()
        {
            controller = transform.parent.GetComponent<EndOfRoundUI>();
        }
    }
}
