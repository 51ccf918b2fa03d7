/*
 * Forwards hover and scroll from one preparation panel to the EndOfRoundUI on its parent. Hovering
 * records this panel's panelId as the current panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace wcbm
{
    public class RoundPreparationScroll : MonoBehaviour, IPointerEnterHandler, IScrollHandler
    {
        [SerializeField] int panelId;

        EndOfRoundUI controller;

        void Awake()
        {
            // Looked up once and only on the direct parent, so this component must sit right under
            // the EndOfRoundUI.
            controller = transform.parent.GetComponent<EndOfRoundUI>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            controller.currentPanelId = panelId;
        }

        public void OnScroll(PointerEventData eventData)
        {
            controller.OnScroll(eventData);
        }
    }
}
