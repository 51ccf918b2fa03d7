/*
 * Passes pointer-enter and click events on its GameObject to two Action fields, so other code can
 * react without its own event handler. An unset action is skipped.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace wcbm
{
    public class SelectableHelper : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
    {
        public Action OnPointerEntered;
        public Action OnPointerClicked;

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnPointerEntered?.Invoke();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnPointerClicked?.Invoke();
        }
    }
}
