/*
 * Passes scroll events to an EndOfRoundUI assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace wcbm
{
    public class EndOfRoundScrollRect : MonoBehaviour, IScrollHandler
    {
        [SerializeField] private EndOfRoundUI controller;
        
        public void OnScroll(PointerEventData eventData)
        {
            controller.OnScroll(eventData);
        }
    }
}
